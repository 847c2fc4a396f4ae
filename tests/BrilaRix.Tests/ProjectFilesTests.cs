/*
 * Writes and reads project files through the shared FileManager.Instance and formats files through
 * FullDataFileManager.Instance, each in a temporary directory of its own. SaveProject and
 * OpenProject take a callback that they call when another open project holds the file. The tests
 * count these calls in a local variable to see when a file is reported as held. CloseProject
 * releases a file, so each test closes every project it opened or saved before the next step
 * depends on the file being free.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Serialization;
using Xunit;

namespace BrilaRix.Tests
{
    // Project files (.pemx) through FileManager and the formats exchange files (.pemef, .pemex)
    // through FullDataFileManager (JSoft .lmd files need the formats database: FormatsManagementTests).
    public class ProjectFilesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own directory
        /// and file names can repeat across tests.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "brilarix-files-" + Guid.NewGuid().ToString("N"));

        public ProjectFilesTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Recursive delete removes every file a test wrote.
            Directory.Delete(_dir, true);
        }

        private static Project SampleProject()
        {
            // The first label holds a paragraph with text and a floating barcode, so nested
            // content and both content lists are checked on reading.
            var label = new Label
            {
                InlineContent = new List<ContentItem>
                {
                    new Paragraph { Content = new List<ContentItem> { new TextPart { Text = "CA-B1-2A" } } }
                },
                FloatingObjects = new List<ContentItem>
                {
                    new BarcodeItem { Symbology = BarcodeSymbology.Code128Auto, Caption = "12345" }
                }
            };
            var document = new Document
            {
                Name = "Rack labels",
                Format = new Format { Name = "T50X000", Unit = Unit.Millimeters },
                Labels = new List<Label> { label, new Label() }
            };
            // Two documents are used so the order of documents and the second label list can be
            // checked after reading.
            return new Project { Password = "p", Documents = new List<Document> { document, new Document { Name = "Second" } } };
        }

        [Fact]
        public void ProjectIsSavedAndOpenedAgain()
        {
            string file = Path.Combine(_dir, "rack.pemx");
            int locked = 0;
            var saved = SampleProject();

            // Saving returns true and does not call the callback while no other project holds the
            // file. Closing first frees the file, so the open that follows does not report it
            // either.
            Assert.True(FileManager.Instance.SaveProject(file, saved, () => locked++));
            FileManager.Instance.CloseProject(saved);
            Project project = FileManager.Instance.OpenProject(file, () => locked++);
            FileManager.Instance.CloseProject(project);

            Assert.Equal(0, locked);
            Assert.Equal(new[] { "Rack labels", "Second" }, project.Documents.Select(d => d.Name));
            Assert.Equal("p", project.Password);
            // The reopened project carries the running program's version as its Version.
            Assert.Equal(FileManager.Instance.AppVersion.ToString(), project.Version);
            // Every document read from disk is marked as saved.
            Assert.All(project.Documents, d => Assert.True(d.Saved));
            var document = project.Documents[0];
            Assert.Equal("T50X000", document.Format.Name);
            Assert.Equal(2, document.Labels.Count);
            var paragraph = Assert.IsType<Paragraph>(Assert.Single(document.Labels[0].InlineContent));
            Assert.Equal("CA-B1-2A", Assert.IsType<TextPart>(Assert.Single(paragraph.Content)).Text);
            Assert.Equal("12345", Assert.IsType<BarcodeItem>(Assert.Single(document.Labels[0].FloatingObjects)).Caption);
        }

        [Fact]
        public void FileOpenElsewhereIsReportedAndReadButNotWritten()
        {
            string file = Path.Combine(_dir, "shared.pemx");
            var first = SampleProject();
            // The first project is deliberately left open, so it keeps holding the file until the
            // finally block.
            FileManager.Instance.SaveProject(file, first, () => { });
            int locked = 0;
            try
            {
                // Opening a held file reports it once but still reads its content.
                Project second = FileManager.Instance.OpenProject(file, () => locked++);

                Assert.Equal(1, locked);
                Assert.Equal(2, second.Documents.Count);
                second.Documents.RemoveAt(1);
                // Saving over a held file returns false and reports it a second time.
                Assert.False(FileManager.Instance.SaveProject(file, second, () => locked++));
                Assert.Equal(2, locked);
                FileManager.Instance.CloseProject(second);
            }
            finally
            {
                FileManager.Instance.CloseProject(first);
            }
            // Only the first project's two documents are on disk, because the second project's
            // removal was never written. With the file released, no third report is made.
            Project reopened = FileManager.Instance.OpenProject(file, () => locked++);
            FileManager.Instance.CloseProject(reopened);
            Assert.Equal(2, reopened.Documents.Count);
            Assert.Equal(2, locked);
        }

        [Fact]
        public void SaveAsKeepsTheNewFileAndReleasesTheOldOne()
        {
            string oldFile = Path.Combine(_dir, "old.pemx");
            string newFile = Path.Combine(_dir, "new.pemx");
            var project = SampleProject();
            FileManager.Instance.SaveProject(oldFile, project, () => { });

            // Saving under a new name moves the hold. A later save to the same file by the same
            // project still returns true, because a project's own hold is not reported.
            Assert.True(FileManager.Instance.SaveProject(newFile, project, () => { }));
            project.Documents[0].Name = "Renamed";
            Assert.True(FileManager.Instance.SaveProject(newFile, project, () => { }));

            int locked = 0;
            // The old file opens without a report, so the first save's hold ended when the project
            // was saved elsewhere.
            FileManager.Instance.CloseProject(FileManager.Instance.OpenProject(oldFile, () => locked++));
            Assert.Equal(0, locked);
            FileManager.Instance.CloseProject(project);
            Project reopened = FileManager.Instance.OpenProject(newFile, () => { });
            FileManager.Instance.CloseProject(reopened);
            Assert.Equal("Renamed", reopened.Documents[0].Name);
        }

        [Fact]
        public void FileOfANewerProgramKeepsItsVersion()
        {
            string file = Path.Combine(_dir, "newer.pemx");
            // A project file is a version line followed by the serializer's JSON. Here the line
            // names a version newer than the program's.
            File.WriteAllText(file, "99.1\n" + new BrilaRixSerializer().Serialize(SampleProject()));

            Project project = FileManager.Instance.OpenProject(file, () => { });
            FileManager.Instance.CloseProject(project);

            // The version read from the file is kept as written rather than replaced with
            // AppVersion, so a caller can compare it with AppVersion.
            Assert.Equal("99.1", project.Version);
            Assert.True(FileManager.Instance.AppVersion.CompareTo(new AppVersion(project.Version)) < 0);
        }

        [Fact]
        public void MissingProjectIsNotReportedAsLocked()
        {
            int locked = 0;

            // A missing file throws FileNotFoundException and is not reported as held.
            Assert.Throws<FileNotFoundException>(() => FileManager.Instance.OpenProject(Path.Combine(_dir, "none.pemx"), () => locked++));
            Assert.Equal(0, locked);
        }

        [Fact]
        public void UnreadableProjectIsNotKeptOpen()
        {
            string file = Path.Combine(_dir, "broken.pemx");
            // The JSON is cut off mid-array, so reading it fails.
            File.WriteAllText(file, "1.0.0.0\n{ \"@type\": \"project\", \"documents\": [");
            int locked = 0;
            var project = SampleProject();

            Assert.ThrowsAny<Exception>(() => FileManager.Instance.OpenProject(file, () => locked++));
            // Saving to the same file right after the failed open succeeds without a report, so
            // the failed open left no hold on it.
            Assert.True(FileManager.Instance.SaveProject(file, project, () => locked++));
            FileManager.Instance.CloseProject(project);

            Assert.Equal(0, locked);
        }

        [Fact]
        public void UserFormatsAreExportedAndImported()
        {
            string file = Path.Combine(_dir, "formats.pemef");
            // The template image's bytes include 255, the top byte value, to check that binary
            // content survives the file.
            var formats = new List<Format>
            {
                new Format
                {
                    Name = "T50X000", Unit = Unit.Millimeters,
                    TemplateImages = new List<TemplateImage> { new TemplateImage { ImageId = "logo", Content = new byte[] { 1, 2, 255 } } }
                },
                new Format { Name = "M2X", Template = true, TemplateDocument = "{}" }
            };

            FullDataFileManager.Instance.Save(file, formats);
            var imported = FullDataFileManager.Instance.Open<List<Format>>(file);

            Assert.Equal(new[] { "T50X000", "M2X" }, imported.Select(f => f.Name));
            var image = Assert.Single(imported[0].TemplateImages);
            Assert.Equal("logo", image.ImageId);
            Assert.Equal(new byte[] { 1, 2, 255 }, image.Content);
            Assert.True(imported[1].Template);
            Assert.Equal("{}", imported[1].TemplateDocument);
        }

        [Fact]
        public void FormatsPackageIsSavedAndOpened()
        {
            string file = Path.Combine(_dir, "update.pemex");
            var printerType = new PrinterType { Name = "Dalneto TDP43HE", Icon = "iVBORw0KGgo" };
            var data = new UpdateDataWrapper
            {
                PrinterTypes = new List<PrinterType> { printerType },
                MediaTypes = new List<MediaType> { new MediaType { Name = "Continuous Tape" } },
                Formats = new List<Format> { new Format { Name = "T50X000", PrinterType = printerType } }
            };

            // An update package written with Save and read back as the same wrapper type.
            FullDataFileManager.Instance.Save(file, data);
            var read = FullDataFileManager.Instance.Open<UpdateDataWrapper>(file);

            Assert.Equal("iVBORw0KGgo", Assert.Single(read.PrinterTypes).Icon);
            Assert.Equal("Continuous Tape", Assert.Single(read.MediaTypes).Name);
            // The format's printer type is the same object as the one in PrinterTypes, so a shared
            // reference is restored as one instance rather than two copies.
            Assert.Same(read.PrinterTypes[0], Assert.Single(read.Formats).PrinterType);
            // The first byte is checked as 0x1F, so the package is not written as plain JSON text.
            Assert.Equal(0x1F, File.ReadAllBytes(file)[0]);
        }
    }
}
