using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Runtime;
using BrilaRix.ViewModel;
using NHibernate;
using NHibernate.Linq;
using Xunit;

namespace BrilaRix.Tests
{
    // Formats management on the local formats database: the .pemef import, the format update
    // package and opening a .lmd.
    [Collection("formats database")]
    public class FormatsManagementTests
    {
        /// <summary>
        /// Same shared database as FormatsDatabaseTests; the tests run one after another.
        /// </summary>
        public FormatsManagementTests(FormatsDatabase database)
        {
        }

        /// <summary>
        /// Saves in a session of its own and commits, so the entity has its id and later sessions
        /// can see it.
        /// </summary>
        private static T Save<T>(T entity)
        {
            using (ISession session = DbSessionProvider.Instance.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                session.Save(entity);
                transaction.Commit();
            }
            return entity;
        }

        private static Format NewFormat(string name, PrinterType printerType, MediaType mediaType)
        {
            return new Format
            {
                Name = name, PartName = name, Unit = Unit.Millimeters, PrinterType = printerType, MediaType = mediaType,
                Page = new Page { Size = new Size { Width = 210, Height = 297 }, Layout = new Layout { Columns = 1, Rows = 1 } },
                Decoration = new Decoration { Font = new Font { Name = "Arial", Size = 10 } }
            };
        }

        [Fact]
        public void ImportedUserFormatPointsAtTheTypesOfTheSameName()
        {
            var mediaType = Save(new MediaType { Name = "Import Tape", IconName = "tape.png" });
            var printerType = Save(new PrinterType { Name = "Import Printer", PrinterGroup = "Import Printer", IconName = "printer.png" });
            // The exporting database held the same types under other ids.
            string file = Path.GetTempFileName();
            FullDataFileManager.Instance.Save(file, new List<Format>
            {
                NewFormat("Imported", new PrinterType { Id = 998, Name = "Import Printer", IconName = "printer.png" }, new MediaType { Id = 999, Name = "Import Tape", IconName = "tape.png" })
            });
            // Read back from the file, the format is attached to no session and still holds the
            // exporting database's type ids.
            Format imported = FullDataFileManager.Instance.Open<List<Format>>(file).Single();
            File.Delete(file);

            // As the .pemef import saves a new format, on the screen's own session.
            var settings = (SettingsViewModel)FormatterServices.GetUninitializedObject(typeof(SettingsViewModel));
            using (ISession session = DbSessionProvider.Instance.OpenSession())
            {
                typeof(SettingsViewModel).GetField("Session", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, session);
                settings.Formats = new ObservableCollection<Format>();
                settings.MediaTypes = new ObservableCollection<MediaType>();
                settings.PrinterTypes = new ObservableCollection<PrinterType>();
                using (var transaction = session.BeginTransaction())
                {
                    // Without an id the format is saved as a new row instead of being treated as
                    // an existing one.
                    imported.Id = null;
                    // PrepareFormatForSaving runs inside the open transaction; its writes reach
                    // the database only on Commit.
                    typeof(SettingsViewModel).GetMethod("PrepareFormatForSaving", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(settings, new object[] { imported });
                    transaction.Commit();
                }
            }

            using (ISession session = DbSessionProvider.Instance.OpenSession())
            {
                Format stored = session.Query<Format>().ToList().Single(f => f.Name == "Imported");
                // Both references must point at the types saved above, and no second "Import Tape"
                // row may have been added.
                Assert.Equal(mediaType.Id, stored.MediaType.Id);
                Assert.Equal(printerType.Id, stored.PrinterType.Id);
                Assert.Single(session.Query<MediaType>().Where(m => m.Name == "Import Tape").ToList());
            }
        }

        [Fact]
        public void DbVersionIsWrittenWhileTheFormatsTransactionIsOpen()
        {
            // As UpdateFormats: its session has written in its open transaction when the version
            // is written through the migration utility's own session.
            using (ISession session = DbSessionProvider.Instance.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                session.Save(new MediaType { Name = "Update Tape", IconName = "tape.png" });
                // Flush sends the insert while the transaction stays open, so the version is
                // written by a second session while this one still has pending work on the same
                // file.
                session.Flush();
                DataBaseMigrationUtils.Insance().UpdateDbVersion(77);
                transaction.Commit();
            }

            using (ISession session = DbSessionProvider.Instance.OpenSession())
            {
                // Both the version and the media type must be there after the commit.
                Assert.Equal(77, session.Query<BrilaRix.Model.DB.DbVersion>().Single().Version);
                Assert.Single(session.Query<MediaType>().Where(m => m.Name == "Update Tape").ToList());
            }
        }

        [Fact]
        public void OpenedLmdFormatsGetTheirPrinterAndMediaTypesFromTheDatabase()
        {
            var sheet = Save(new MediaType { Name = "Sheet Paper", IconName = "sheet.png" });
            var laser = Save(new PrinterType { Name = "Laser/Inkjet", PrinterGroup = "Laser/Inkjet", IconName = "laser.png" });
            // The laser and sheet types have to exist in the database before the file is opened,
            // because the opened format takes its types from there.
            Save(NewFormat("A4 sheet", laser, sheet));

            // A single 90 x 55 mm badge with one empty label (lengths in 1/100 mm).
            string file = Path.GetTempFileName();
            // BinaryWriter writes ints as four little-endian bytes and shorts as two; the order of
            // fields must match what the reader expects exactly.
            using (var w = new BinaryWriter(File.Create(file), Encoding.Default))
            {
                w.Write(Encoding.ASCII.GetBytes("LMDTST")); w.Write(new byte[2]); w.Write((byte)2);
                w.Write(new byte[3]); w.Write(5); w.Write(Encoding.ASCII.GetBytes("Badge")); w.Write(0);
                w.Write(new byte[4]); w.Write(9000); w.Write(new byte[2]); w.Write(5500);
                w.Write(new byte[8]); w.Write(0); w.Write(new byte[2]); w.Write(0); w.Write(new byte[4]); w.Write(0); w.Write(new byte[2]); w.Write(0);
                w.Write(new byte[12 + 24]); w.Write((short)1);                  // shape, corner, no background; flags, no guide lines; 1 label
                w.Write(new byte[4]); w.Write((short)0);
            }
            Project project = JSoftFileManager.Instance.OpenJSoftProject(file);
            File.Delete(file);

            // The single badge yields a single document, and its format's media type is the row
            // saved above.
            Format format = Assert.Single(project.Documents).Format;
            Assert.Equal("Laser/Inkjet", format.PrinterType.Name);
            Assert.Equal(sheet.Id, format.MediaType.Id);
        }
    }
}
