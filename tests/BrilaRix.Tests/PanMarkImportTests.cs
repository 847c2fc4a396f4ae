/*
 * Builds PAN-MARK files on disk with OpenMcdf and the Mfc writer, opens them through
 * OleStorageReader's storage calls, and checks the labels the import produces. Import tests follow
 * one chain: ReadDocument on the opened storage, ConvertPanMarkFormat on the read format, then
 * ConvertPanMarkDocument with that converted format. Other tests call the archive, colour, date,
 * number and series helpers directly. Each test instance gets its own temporary directory, created
 * in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Panmark;
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Converters;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Readers;
using OpenMcdf;
using XDesigner.RTF;
using Xunit;
using General = BrilaRix.Runtime.Panmark.Model.General;
using Items = BrilaRix.Runtime.Panmark.Model.Items;

namespace BrilaRix.Tests
{
    // PAN-MARK .lbl, .wir and .pip files: OLE compound files, opened as PanMarkFileManager opens
    // them (OleStorageReader), read by the readers and converted. The format dialog names WPF
    // types, so the file's own format is used, as its "continue without updating" does.
    [Collection("formats database")]
    public class PanMarkImportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance per test, so the GUID gives every test its own
        /// directory and file names cannot collide.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "brilarix-panmark-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The formats-database collection keeps these tests from running in parallel with the
        /// other classes in that collection, which share the fixture.
        /// </summary>
        public PanMarkImportTests(FormatsDatabase database)
        {
            Directory.CreateDirectory(_dir);
            // The format converter is expected to resolve the printer type by this name, so it is
            // made to exist before any import runs.
            LegacyImportTests.EnsurePrinterType("Laser/Inkjet");
        }

        public void Dispose()
        {
            // The delete is recursive, so the compound files written by the test go with the
            // directory.
            Directory.Delete(_dir, true);
        }

        // Writes values as MfcArchive reads them: little-endian numbers, bools as 4-byte ints,
        // strings with a one-byte length, class tags as MFC's "new class" record.
        private sealed class Mfc : BinaryWriter
        {
            public Mfc() : base(new MemoryStream()) { }
            public Mfc I(int v) { Write(v); return this; }
            public Mfc D(double v) { Write(v); return this; }
            /// <summary>
            /// The length is cast to a byte, so only strings of up to 255 UTF-8 bytes are written
            /// as the reader expects.
            /// </summary>
            public Mfc S(string s) { byte[] b = Encoding.UTF8.GetBytes(s); Write((byte)b.Length); Write(b); return this; }
            /// <summary>
            /// Writes the year, five 16-bit fields and a fraction. The archive test shows a
            /// fraction of 500000 read back as 500 milliseconds.
            /// </summary>
            public Mfc Stamp(int fraction = 0) { I(2020); foreach (ushort v in new ushort[] { 1, 2, 3, 4, 5 }) Write(v); return I(fraction); }
            /// <summary>
            /// Writes the 0xFFFF marker, a schema of 1, the name length and the ASCII name; names
            /// are not written as UTF-8.
            /// </summary>
            public Mfc Class(string name) { Write((ushort)0xFFFF); Write((ushort)1); Write((ushort)name.Length); Write(Encoding.ASCII.GetBytes(name)); return this; }
            public Mfc Font(string face, int height)
            {
                // Five integers come first, then eight raw bytes.
                I(height).I(0).I(0).I(0).I(700);
                Write(new byte[8]);
                var name = new byte[32];
                // The face name is copied into a zero-filled 32-byte field; a face longer than 32
                // bytes would make CopyTo throw.
                Encoding.ASCII.GetBytes(face).CopyTo(name, 0);
                Write(name);
                return this;
            }
            // CFormat: laser printer, butt cut, millimetres, rows x columns of 50x20 mm labels.
            public Mfc Format(int rows, int columns)
            {
                // The archive has no field names, so these writes must follow the reader's order
                // exactly; leaving one out shifts every later value.
                Class("CFormat").S("K1").D(3).I(0).S("PM-50x20").S("Pipe labels").Stamp().Stamp().S("QA").S("")
                    .I(0).I(0).S("").S("").I(1).S("").I(rows).I(columns).I(1);
                foreach (double v in new double[] { 210, 297, 50, 20, 50, 20, 0, 0, 10, 5, 10, 5 }) D(v);
                return I(0).I(0).D(0).D(0).S("Arial").S("Bold").D(10).I(0);
            }
            /// <summary>
            /// Flushes the writer before copying, so every value written so far is in the returned
            /// array.
            /// </summary>
            public byte[] Bytes() { Flush(); return ((MemoryStream)BaseStream).ToArray(); }
        }

        private string CompoundFile(string name, Action<RootStorage> fill)
        {
            string file = Path.Combine(_dir, name);
            // The root is disposed at the end of the using block, before the path is returned, so
            // the file is complete before Open reads it.
            using (var root = RootStorage.Create(file))
            {
                fill(root);
            }
            return file;
        }

        private static void Stream(Storage storage, string name, Mfc content)
        {
            // Bytes is taken once, before the stream is created, so the stream gets the whole
            // archive in a single write.
            byte[] bytes = content.Bytes();
            using (CfbStream stream = storage.CreateStream(name))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private static IStorage Open(string file)
        {
            // Both storage calls return an HRESULT, and 0 means success, so a failing open stops
            // the test here instead of inside a reader.
            Assert.Equal(0, OleStorageReader.StgIsStorageFile(file));
            // The interface id of the IStorage that StgOpenStorageEx hands back through the ref
            // argument.
            var iid = new Guid("0000000b-0000-0000-C000-000000000046");
            IStorage storage = null;
            Assert.Equal(0, OleStorageReader.StgOpenStorageEx(file, 262160, 0, 0, IntPtr.Zero, IntPtr.Zero, ref iid, ref storage));
            return storage;
        }

        // CTextItem with its range of labels (1-based, inclusive).
        private static Mfc TextItemList(int id, int from, int to, string text)
        {
            var list = new Mfc();
            // A 16-bit 1 precedes the single item's class record.
            list.Write((ushort)1);
            list.Class("CTextItem").I(id).I(0).I(0).I(500).I(100).I(from).I(to).I(0).I(1).I(0).I(0).I(0).I(0)
                .Font("Arial", 12).I(0).I(0xFFFFFF).S(text);
            return list;
        }

        private static string Text(ContentItem paragraph)
        {
            // The cast throws unless the item is a Paragraph; the text of all its TextPart runs is
            // concatenated in order.
            return string.Concat(((Paragraph)paragraph).Content.OfType<TextPart>().Select(t => t.Text));
        }

        [Fact]
        public void LabelFileIsImported()
        {
            string file = CompoundFile("cables.lbl", root =>
            {
                // The 3 after the first fields is read as the label count; the document's format
                // has 3 rows and 1 column.
                Stream(root, "Contents", new Mfc().I(1).S("").I(0).I(3).D(0).D(0).I(2).Format(3, 1));
                Storage labels = root.CreateStorage("Labels");
                // The item in "permanent items" spans labels 1 to 3, so it is expected on every
                // label.
                Stream(labels.CreateStorage("permanent items"), "item list", TextItemList(1, 1, 3, "PERM"));
                // The item in "label 2" spans only label 2, so that label is expected to hold PERM
                // and then SECOND.
                Stream(labels.CreateStorage("label 2"), "item list", TextItemList(2, 2, 2, "SECOND"));
            });

            PanMarkLabelDocument legacy = PanMarkLabelDocReader.Instance.ReadDocument(Open(file));
            Format format = PanMarkFormatConverter.Instance.ConvertPanMarkFormat(legacy.Format);
            Project project = PanMarkLabelDocConverter.Instance.ConvertPanMarkDocument(legacy, format);

            Assert.Equal("Laser/Inkjet", format.PrinterType.Name);
            Assert.Equal(Unit.Millimeters, format.UIUnit);
            Document document = Assert.Single(project.Documents);
            Assert.Equal("PM-50x20", document.Format.Name);
            Assert.Equal(3, document.Labels.Count);
            // Each floating object is cast to TextboxItem, and each textbox is expected to hold
            // exactly one paragraph.
            string[] Texts(Label label) => label.FloatingObjects.Cast<TextboxItem>().Select(t => Text(t.Content.Single())).ToArray();
            Assert.Equal(new[] { "PERM" }, Texts(document.Labels[0]));
            Assert.Equal(new[] { "PERM", "SECOND" }, Texts(document.Labels[1]));
            Assert.Equal(new[] { "PERM" }, Texts(document.Labels[2]));
        }

        [Fact]
        public void LabelTextBecomesParagraphsOfStyledRuns()
        {
            var rtf = new RTFDomDocument();
            // \fs counts half-points, so \fs20 becomes 10 and \fs24 becomes 12. \cf1 picks red
            // from the colour table, and \cf0 returns to the default colour.
            rtf.LoadRTFText(@"{\rtf1{\fonttbl{\f0 Arial;}{\f1 Courier New;}}{\colortbl;\red255\green0\blue0;}" +
                            @"\qc\f0\fs20 A-\b\cf1 01\b0\cf0\line\f1\i\ul\strike x\par\pard\qr\fs24 Two\par}");
            var legacy = new PanMarkLabelDocument { LabelCount = 1 };
            legacy.LabelList.Add(new PanMarkLabel { Id = 1, Text = rtf.Elements });

            List<Label> labels = PanMarkLabelDocConverter.Instance.ConvertPanMarkLabel(legacy, new Document());

            List<ContentItem> content = labels[0].InlineContent;
            Assert.Equal("top", labels[0].Style.VerticalAlign);
            // The \line break splits the centred paragraph in two, and both parts keep "center";
            // the \pard paragraph is right-aligned.
            Assert.Equal(new[] { "A-01", "x", "Two" }, content.Select(Text));
            Assert.Equal(new[] { "center", "center", "right" }, content.Select(p => p.Style.TextAlign));
            var runs = ((Paragraph)content[0]).Content.Cast<TextPart>().ToList();
            // The first run has no colour of its own, so its Color is null rather than a value.
            Assert.Equal(new object[] { "Arial", 10f, "normal", null }, new object[] { runs[0].Style.FontFamily, runs[0].Style.FontSize, runs[0].Style.FontWeight, runs[0].Style.Color });
            Assert.Equal(new[] { "bold", "#ff0000" }, new[] { runs[1].Style.FontWeight, runs[1].Style.Color });
            var styled = (TextPart)((Paragraph)content[1]).Content.Single();
            Assert.Equal(new[] { "Courier New", "italic", "underline line-through" }, new[] { styled.Style.FontFamily, styled.Style.FontStyle, styled.Style.TextDecoration });
            Assert.Equal(12f, ((TextPart)((Paragraph)content[2]).Content.Single()).Style.FontSize);
        }

        [Fact]
        public void WireFileIsImported()
        {
            string file = CompoundFile("wires.wir", root =>
            {
                // The Contents stream holds one marker, MAIN, ahead of the format; a second
                // marker, W-1, is stored under wire-markers.
                Stream(root, "Contents", WireMarker(new Mfc().I(1).S("").I(0).I(2).D(0).D(0), "MAIN").Format(2, 1));
                Stream(root.CreateStorage("wire-markers").CreateStorage("wire 1"), "data", WireMarker(new Mfc(), "W-1"));
            });

            PanMarkWireDocument legacy = PanMarkWireDocReader.Instance.ReadDocument(Open(file));
            Format format = PanMarkFormatConverter.Instance.ConvertPanMarkFormat(legacy.Format);
            Project project = PanMarkWireDocConverter.Instance.ConvertPanMarkDocument(legacy, format);

            Document document = Assert.Single(project.Documents);
            Assert.All(document.Labels, label => Assert.True(label.WireMode));
            // The stored marker W-1 comes first, and the marker from Contents comes last.
            Assert.Equal(new[] { "W-1", "MAIN" }, document.Labels.Select(l => Text(l.InlineContent.Single())));
        }

        // A text wire marker (CMarkDoc and CWireDocument fields).
        private static Mfc WireMarker(Mfc archive, string text)
        {
            return archive.I(0).Font("Arial", 12).I(0).I(0xFFFFFF).I(0).I(0).I(1).I(0).I(0).I(0).I(1)
                .S("1").S("1").S("1").S("").S("").S(text);
        }

        [Fact]
        public void PipeFileIsImported()
        {
            string file = CompoundFile("pipes.pip", root =>
            {
                // Unlike the wire file, the pipe Contents stream has an extra integer before its
                // marker.
                Stream(root, "Contents", PipeMarker(new Mfc().I(1).S("").I(0).I(2).D(0).D(0).I(100), "HOT").Format(1, 2));
                Stream(root.CreateStorage("pipe-markers").CreateStorage("pipe 2"), "data", PipeMarker(new Mfc(), "COLD"));
            });

            PanMarkPipeDocument legacy = PanMarkPipeDocReader.Instance.ReadDocument(Open(file));
            Format format = PanMarkFormatConverter.Instance.ConvertPanMarkFormat(legacy.Format);
            Project project = PanMarkPipeDocConverter.Instance.ConvertPanMarkDocument(legacy, format);

            Document document = Assert.Single(project.Documents);
            // Here the Contents marker HOT comes before the stored marker COLD.
            Assert.Equal(new[] { "HOT", "COLD" }, document.Labels.Select(l => Text(l.InlineContent.Single())));
        }

        // A text pipe marker without an image (CMarkDoc and CWMarkDoc fields).
        private static Mfc PipeMarker(Mfc archive, string text)
        {
            return archive.Font("Arial", 12).I(0).I(0xFFFFFF).I(0).I(0).I(0).D(0).S(text).S("").I(0).I(0).I(0);
        }

        [Fact]
        public void FileThatIsNotACompoundFileIsRejected()
        {
            string file = Path.Combine(_dir, "plain.lbl");
            File.WriteAllText(file, "not a PAN-MARK label file");

            // A plain text file fails the compound-file check, so it never reaches a reader.
            Assert.NotEqual(0, OleStorageReader.StgIsStorageFile(file));
        }

        [Fact]
        public void CompoundFileWithAnotherExtensionIsRejected()
        {
            // A valid compound file is written, but under a .doc name.
            string file = CompoundFile("cables.doc", root => Stream(root, "Contents", new Mfc().I(1)));

            // OpenPanMarkFile rejects the file by its extension with
            // PanMarkFileProcessingException; null is passed as the second argument.
            Assert.Throws<PanMarkFileProcessingException>(() => PanMarkFileManager.Instance.OpenPanMarkFile(file, null));
        }

        [Fact]
        public void LabelBeyondTheLabelCountIsImported()
        {
            string file = CompoundFile("gap.lbl", root =>
            {
                // The label count is 1, yet the only stored label is "label 3".
                Stream(root, "Contents", new Mfc().I(1).S("").I(0).I(1).D(0).D(0).I(1).Format(1, 1));
                Stream(root.CreateStorage("Labels").CreateStorage("label 3"), "item list", TextItemList(1, 3, 3, "THIRD"));
            });

            PanMarkLabelDocument legacy = PanMarkLabelDocReader.Instance.ReadDocument(Open(file));
            Document document = PanMarkLabelDocConverter.Instance.ConvertPanMarkDocument(legacy, PanMarkFormatConverter.Instance.ConvertPanMarkFormat(legacy.Format)).Documents.Single();

            // The document grows to three labels so that label 3 keeps its item; labels 1 and 2
            // are not checked.
            Assert.Equal(3, document.Labels.Count);
            Assert.Equal("THIRD", Text(((TextboxItem)document.Labels[2].FloatingObjects.Single()).Content.Single()));
        }

        [Fact]
        public void ArchiveReadsWideCharsCurrencyTimeStampFractionsAndWideStrings()
        {
            var data = new Mfc();
            data.Write((ushort)0xAC00);
            // These three integers are read back as the currency value 500000. The stamp's
            // fraction is read as the 500 milliseconds asserted below.
            data.I(0).I(1).I(705032704).Stamp(500000);
            // A CString with the 0xFFFE marker holds two bytes per character.
            data.Write((byte)0xFF); data.Write((ushort)0xFFFE); data.Write((byte)3); data.Write(Encoding.Unicode.GetBytes("Łód"));
            var archive = new MfcArchive(new MemoryStream(data.Bytes()));

            archive.Read(out char wide);
            Assert.Equal('\uAC00', wide);
            archive.Read(out decimal amount);
            Assert.Equal(500000m, amount);
            archive.ReadTimeStamp(out DateTime stamp);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, 500), stamp);
            archive.Read(out string wideText);
            Assert.Equal("Łód", wideText);
        }

        [Fact]
        public void ColourWithTheHighBitSetIsConverted()
        {
            var style = new Style();
            // The high byte is ignored and the low byte becomes red, so 0x800000FF gives #ff0000
            // and 0xFF00FF00 gives #00ff00.
            PanMarkConvertHelper.FillStyleWithBackColor(0x800000FF, style);
            PanMarkConvertHelper.FillStyleWithForeGroudColor(0xFF00FF00, style);
            Assert.Equal(new[] { "#ff0000", "#00ff00" }, new[] { style.BackgroundColor, style.Color });
        }

        [Fact]
        public void DateItemKeepsItsTextOrFallsBackToATextbox()
        {
            string Convert(string format, string output) => Text(((FloatingTextItem)PanMarkDateTimeConverter.Instance.ConvertDateItem(new Items.DateItem
                { DateControl = format, DateOutput = output, Rect = new Rect(), Font = new General.Font() })).Content.Single());
            CultureInfo culture = CultureInfo.CurrentCulture;
            // A German culture is set so that the expected English month text shows that the
            // output string is kept as given, not re-formatted; the finally block restores the
            // culture for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("05 Mar 07", Convert("%d %b %y", "05 Mar 07"));
                Assert.Equal("Lot 7", Convert("Lot %d", "Lot 7"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DatabaseNumbersKeepTheirDigitsAndSign()
        {
            // The expected decimal separator comes from the current culture, so the assertion
            // holds under any culture.
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            Assert.Equal("42", PanMarkOdbcDataFormatter.FormatNumericValue(42, "000"));
            Assert.Equal("0", PanMarkOdbcDataFormatter.FormatNumericValue(0, "000"));
            // -2.5 keeps its sign and is written with two decimals.
            Assert.Equal("-2" + separator + "50", PanMarkOdbcDataFormatter.FormatNumericValue(-2.5, "1012"));
        }

        [Fact]
        public void SeriesCountsInItsDirectionWithCopies()
        {
            string[] Values(string start, string stop, General.DirectionFlags direction)
            {
                // Copies 2 repeats each value twice, so indexes 0 to 3 give two values, each
                // twice.
                var info = new Items.SeriesInfo { StartValue = start, StopValue = stop, StepValue = "1", Copies = 2, Base = General.BaseFlags.BASE_DECIMAL, Direction = direction };
                return Enumerable.Range(0, 4).Select(i => PanMarkSeriesHelper.Instance.CalculateSeriesValue(info, i)).ToArray();
            }
            Assert.Equal(new[] { "1", "1", "2", "2" }, Values("1", "5", General.DirectionFlags.DIRECTION_ASCENDING));
            Assert.Equal(new[] { "5", "5", "4", "4" }, Values("5", "1", General.DirectionFlags.DIRECTION_DESCENDING));
            // Even with start 1 and stop 5, descending counts down from 5, so the direction, not
            // the order of the bounds, decides where counting starts.
            Assert.Equal(new[] { "5", "5", "4", "4" }, Values("1", "5", General.DirectionFlags.DIRECTION_DESCENDING));
            var series = new Series { Copies = "1", Parts = new ObservableCollection<SeriesPart> { new SeriesPart { Start = "10", End = "1", Step = 1, Type = SeriesType.DECIMAL } } };
            // A part from 10 down to 1 with step 1 counts 10 values, although its start is greater
            // than its end.
            Assert.Equal(10, PanMarkSeriesHelper.Instance.CountTotalSeriesValues(series));
        }
    }
}
