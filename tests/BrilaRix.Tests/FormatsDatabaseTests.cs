using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Tool.hbm2ddl;
using Xunit;

namespace BrilaRix.Tests
{
    // The local formats database: DbSessionProvider opens sessions on the EMContext file (SQL
    // Server CE, here the SQLite-backed stand-in) with the listed maps.
    public class FormatsDatabase
    {
        /// <summary>
        /// Built once for the whole collection: all its tests share one new database file in a
        /// directory of their own under the temp folder.
        /// </summary>
        public FormatsDatabase()
        {
            string dir = Path.Combine(Path.GetTempPath(), "brilarix-db-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            // Set before the first session is opened, so the provider works on the file in this
            // directory.
            AppManager.Instance.BaseDir = dir;
            // Opening and closing one session fills the provider's configuration field, which is
            // read below through reflection.
            using (DbSessionProvider.Instance.OpenSession())
            {
            }
            // A new file has no tables: they are made from the same configuration (the shipped
            // database comes with them).
            var configuration = (NHibernate.Cfg.Configuration)typeof(DbSessionProvider)
                .GetField("configuration", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(DbSessionProvider.Instance);
            // NHibernate's Create(false, true) prints no script and runs the schema against the
            // file.
            new SchemaExport(configuration).Create(false, true);
        }
    }

    /// <summary>
    /// xUnit runs the tests of a collection one after another on the same fixture, so rows saved by
    /// one test are still there for the next; each test uses its own names.
    /// </summary>
    [CollectionDefinition("formats database")]
    public class FormatsDatabaseCollection : ICollectionFixture<FormatsDatabase>
    {
    }

    [Collection("formats database")]
    public class FormatsDatabaseTests
    {
        /// <summary>
        /// The parameter only makes xUnit build the shared database before this class runs.
        /// </summary>
        public FormatsDatabaseTests(FormatsDatabase database)
        {
        }

        [Fact]
        public void FilterOnATypeSavedWithoutAGroupFindsItByItsName()
        {
            using (ISession session = DbSessionProvider.Instance.OpenSession())
            using (var tran = session.BeginTransaction())
            {
                // The empty group is stored as given; the name is copied into the group only after
                // reading it back, as the landing page does.
                session.Save(new PrinterType { Name = "Brand X", PrinterGroup = "" });
                session.Save(new PrinterType { Name = "Thermal", PrinterGroup = "Thermal" });
                tran.Commit();
            }

            using (ISession session = DbSessionProvider.Instance.OpenSession())
            {
                // As the landing page lists them: a type without a group gets its name as group.
                var brandX = session.Query<PrinterType>().Single(p => p.Name == "Brand X");
                brandX.PrinterGroup = brandX.Name;
                var filter = new FormatFilter { PrinterType = brandX };
                Assert.Equal(new[] { "Brand X" }, filter.GroupPrinterTypes);

                filter.PrinterType = session.Query<PrinterType>().Single(p => p.Name == "Thermal");
                Assert.Contains("Thermal", filter.GroupPrinterTypes);
                Assert.DoesNotContain("Brand X", filter.GroupPrinterTypes);
            }
        }

        [Fact]
        public void FormatWithItsTypesAndImagesIsSavedAndReadBack()
        {
            using (ISession session = DbSessionProvider.Instance.OpenSession())
            using (var tran = session.BeginTransaction())
            {
                var printerType = new PrinterType { Name = "Dalneto TDP43HE", PrinterGroup = "Dalneto TDP43HE", ContinuousPrint = true };
                var mediaType = new MediaType { Name = "Continuous Tape" };
                session.Save(printerType);
                session.Save(mediaType);
                // The 5000-character template and the 10000-byte image check that long text and
                // binary values come back untruncated.
                session.Save(new Format
                {
                    Name = "T50X000", PartName = "T50X000", Unit = Unit.Millimeters, CutType = CutType.Butt, Gap = 3,
                    PrinterType = printerType, MediaType = mediaType,
                    TemplateDocument = new string('x', 5000),
                    TemplateImages = new List<TemplateImage>
                    {
                        new TemplateImage { ImageId = "logo", Content = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0, 255 } },
                        new TemplateImage { ImageId = "arrow", Content = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray() }
                    }
                });
                tran.Commit();
            }

            using (ISession session = DbSessionProvider.Instance.OpenSession())
            {
                var format = session.Query<Format>().Single(f => f.Name == "T50X000");
                Assert.Equal("Dalneto TDP43HE", format.PrinterType.Name);
                Assert.True(format.PrinterType.ContinuousPrint);
                Assert.Equal("Continuous Tape", format.MediaType.Name);
                Assert.Equal(Unit.Millimeters, format.Unit);
                Assert.Equal(CutType.Butt, format.CutType);
                Assert.Equal(5000, format.TemplateDocument.Length);
                // The order in which the images are read back is not fixed, so they are sorted by
                // id before comparing.
                var images = format.TemplateImages.OrderBy(i => i.ImageId).ToList();
                Assert.Equal(new[] { "arrow", "logo" }, images.Select(i => i.ImageId));
                Assert.Equal(10000, images[0].Content.Length);
                // The bytes are i cast to byte, so index 255 holds 255 and the values wrap every
                // 256.
                Assert.Equal(255, images[0].Content[255]);
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0, 255 }, images[1].Content);
            }
        }

        [Fact]
        public void DbVersionIsReadUpdatedAndIncremented()
        {
            var migration = DataBaseMigrationUtils.Insance();

            // Every version write goes to one row with id 1, which is why Single holds although
            // other tests in the collection write versions too.
            migration.UpdateDbVersion(41);
            Assert.Equal(41, migration.GetDbVersion().Version);

            migration.IncrementDbVersion();

            using (ISession session = DbSessionProvider.Instance.OpenSession())
            {
                var row = Assert.Single(session.Query<BrilaRix.Model.DB.DbVersion>().ToList());
                Assert.Equal(1, row.Id);
                Assert.Equal(42, row.Version);
            }
        }
    
        [Fact]
        public void MigrationLeavesAnUpToDateDatabaseAsItIs()
        {
            var migration = DataBaseMigrationUtils.Insance();
            // Version 7 counts as up to date for the 1.1 to 1.2 step, which must leave it
            // unchanged.
            migration.UpdateDbVersion(7);

            migration.UpdateDatabase_from_1_1_to_1_2();

            Assert.Equal(7, migration.GetDbVersion().Version);
        }
    }
}
