/*
 * Checks LMDFile.ConvertLMDFile against hand-built binary .lmd files: each test writes a byte
 * layout through W into a temporary file, converts it, and asserts on the documents, formats,
 * labels, items and series of the resulting Project. W's chained helpers write zero padding,
 * bytes, shorts, ints, hundredths of a millimetre, length-prefixed strings and colours. The call
 * order must match the reader's field order exactly, since one missing pad byte shifts every later
 * field. Frame compares an item's position and size in one assertion, and LMDFormatString is also
 * tested on its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BrilaRix.LMD;
using BrilaRix.LMD.Objects;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using Xunit;

namespace BrilaRix.Model.Tests
{
    /// <summary>
    /// LMDConversionTests reuses W and Convert through a using static directive, which is why both
    /// are internal.
    /// </summary>
    public class LMDFileTests
    {
        // Writes values the way LMDBaseReader reads them: little-endian, lengths in 1/100 mm,
        // Int32-length-prefixed strings, colour as R, G, B and a 0x1F "none" byte.
        internal sealed class W : BinaryWriter
        {
            /// <summary>
            /// Str uses the same Encoding.Default, so its length prefix counts encoded bytes, not
            /// characters.
            /// </summary>
            public W(Stream s) : base(s, Encoding.Default) { }
            /// <summary>
            /// Z writes n zero bytes and fills every field that a test leaves at zero.
            /// </summary>
            public W Z(int n) { Write(new byte[n]); return this; }
            public W B(int v) { Write((byte)v); return this; }
            public W S(int v) { Write((short)v); return this; }
            public W I(int v) { Write(v); return this; }
            /// <summary>
            /// Rounding before the cast stops a product such as 28.9999… from truncating one unit
            /// low.
            /// </summary>
            public W M(double mm) { Write((int)Math.Round(mm * 100)); return this; }
            public W Str(string s) { var b = Encoding.Default.GetBytes(s); Write(b.Length); Write(b); return this; }
            /// <summary>
            /// C(0x123456) writes 0x12, 0x34, 0x56 and then 0, because the byte cast in B keeps
            /// only the low 8 bits of each shift. Null writes three zeros followed by 0x1F.
            /// </summary>
            public W C(int? rgb) => rgb == null ? B(0).B(0).B(0).B(0x1F) : B(rgb.Value >> 16).B(rgb.Value >> 8).B(rgb.Value).B(0);
            // Type byte, LMDBaseObject flags, reader-specific gap, then the frame corners.
            public W Obj(LMDType t, int gap, double x1, double y1, double x2, double y2) =>
                B((int)t).Z(4).Z(gap).M(x1).Z(2).M(y1).Z(4).M(x2).Z(2).M(y2);
        }

        /// <summary>
        /// Creates a fresh temporary file for each call and deletes it in finally, so a conversion
        /// that throws, as in NonLmdFileThrows, still removes the file.
        /// </summary>
        internal static Project Convert(Action<W> write)
        {
            string path = Path.GetTempFileName();
            try
            {
                // The using block closes the writer, flushing its bytes, before ConvertLMDFile
                // opens the same path.
                using (var w = new W(File.Create(path))) write(w);
                return LMDFile.ConvertLMDFile(path);
            }
            finally { File.Delete(path); }
        }

        /// <summary>
        /// The values are compared as nullable floats, so the same helper can check a table cell
        /// whose X and Y are expected to be null.
        /// </summary>
        static void Frame(ContentItem i, float? x, float? y, float w, float h)
        {
            Assert.Equal(new float?[] { x, y, w, h }, new[] { i.X, i.Y, i.Width, i.Height });
        }

        /// <summary>
        /// Payload for the IMAGE object; it is expected back in the blob store as a base64 data
        /// URI.
        /// </summary>
        static readonly byte[] Png = System.Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

        [Fact]
        public void ConvertsSheetWithOneLabelOfEachObjectKind()
        {
            Project project = Convert(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("LMDTST")); w.Z(2).B(0);                   // signature, paper type 0
                w.Z(3).Str("Test sheet").Str("").Z(4).M(210).Z(2).M(297);                // LMDPaperType: A4
                w.Z(6).M(10).Z(2).M(15).Z(4).M(5).Z(2).M(20)                             // margins L T R B
                 .Z(4).M(90).Z(2).M(40).S(2).S(1).B(0).Z(3).M(0).Z(2).B(0).Z(1);         // 90x40 labels, 2 cols x 1 row
                w.B(0).B(0).B(0).Z(9).B(0).Z(3).B(0).Z(7).S(1);                          // flags, no guide lines, 1 label
                w.Z(2).B(0).Z(1).S(8);                                                   // label: no background, 8 objects

                // The two strings written after S(2) come back as the textbox's two paragraphs,
                // "Hello" and "World".
                w.Obj(LMDType.TEXT, 9, 5, 5, 45, 15).Z(4).M(0).B(5).Z(1).C(null).Z(4).B(1).Z(1).C(null)
                 .Z(6).B(0).Z(5).M(0).Z(2).M(0).Z(4).M(1).Z(2).M(0.5).Z(2).M(1).Z(2).M(0.5)
                 .B(0x41).B(0).Z(2).C(0xFF0000).Str("Arial").I(10)                       // bold, centred, red, 10 pt
                 .M(0).Z(2).M(3).Z(2).M(0).Z(2).M(0).Z(2).S(2).Str("Hello").Str("World");
                // The first colour, 0x0000FF, becomes the border colour and the second, 0x00FF00,
                // the background "#00FF00".
                w.Obj(LMDType.BOX, 9, 50, 5, 80, 25).Z(4).M(0.5).B(0).Z(1).C(0x0000FF).Z(4).B(0).Z(1).C(0x00FF00)
                 .Z(6).B(0).Z(5).M(0).Z(2).M(0);
                // LINE uses a gap of 7, not 9, so its frame corners start two bytes earlier than
                // those of the other kinds. Its corners (5,30) and (45,30) give width 40, height 0
                // and end point X2/Y2 = (45,30).
                w.Obj(LMDType.LINE, 7, 5, 30, 45, 30).Z(4).M(0.3).B(0).C(0x123456).Z(5).M(0).S(0).B(0).Z(1);
                w.Obj(LMDType.CIRCLE, 9, 50, 28, 60, 38).Z(4).M(0.2).B(0).C(null).Z(3).B(0).Z(1).B(1).I(0).I(0).Z(1).B(0).Z(1);
                // I(Png.Length) is the byte count that precedes the raw image bytes.
                w.Obj(LMDType.IMAGE, 9, 62, 28, 72, 38).B(1).Z(5).I(Png.Length).Write(Png);
                // Format "No. ###" with start 100 and step 5; the literal "No. " becomes the
                // part's Prefix.
                w.Obj(LMDType.SEQUENTIALNUMBER, 9, 5, 18, 45, 26).Z(4).M(0).B(5).Z(1).C(null).Z(2).B(0).Z(1).B(1).Z(1)
                 .I(0).I(0).B(0).Z(1).B(0).Z(5).M(0).Z(2).M(0).Z(4).M(0).Z(2).M(0).Z(2).M(0).Z(2).M(0)
                 .B(0).B(0).Z(2).C(0).Str("Arial").B(12).Z(3).M(0).Z(2).M(0).Z(2).M(0).Z(2).M(0).B(0).Z(1)
                 .Str("No. ###").I(100).I(5);
                // The first "*" string is expected back as the barcode's StartPrefix. The caption
                // ABC123 is written near the end of the record.
                w.Obj(LMDType.BARCODE, 9, 5, 28, 45, 38).Z(4).M(0).B(5).Z(1).C(null).Z(4)
                 .B(0x14).B(1).Z(2).B(3).Z(1).C(0).C(0xFFFFFF).Str("*").Str("*")          // Code39 at 90 deg, text, mod 43
                 .Z(2).M(8).Z(2).M(0.25).Z(14).Str("Arial").S(8).Z(2).M(0).Z(2).M(0)
                 .B(1).Z(1).B(1).Z(3).M(0).C(0).Z(10).B(0).Z(3).Str("ABC123").Z(14);      // under, centred, no series
                // One row 8 mm high and two columns 10 and 20 mm wide; the 0.3 mm value is the
                // grid line checked on the outer cell edges.
                w.Obj(LMDType.GRID, 9, 55, 5, 85, 13).Z(6).M(0.3).B(0).Z(3).C(0).Z(2).M(0)
                 .Z(4).I(2).Z(2).M(10).Z(2).M(20).Z(4).I(1).Z(2).M(8).Z(4).I(1).Z(4).I(2);
                // One cell record per column: the first has fill 0xFFFF00, and the second uses the
                // "none" colour, so only cell [0][0] gets a background.
                foreach (int? fill in new int?[] { 0xFFFF00, null })
                    w.Z(4).B(0).Z(1).M(0.1).B(0).Z(3).C(0).Z(2).M(0.1).B(0).Z(3).C(0).C(fill);
            });

            Document doc = Assert.Single(project.Documents);
            Format f = doc.Format;
            Assert.Equal(Unit.Millimeters, f.Unit);
            Assert.Equal("Test sheet", f.Name);
            Assert.Equal(new[] { 210f, 297f }, new[] { f.Page.Size.Width, f.Page.Size.Height });
            Assert.Equal(new[] { 10f, 15f, 5f, 20f }, new[] { f.Page.Margins.Left, f.Page.Margins.Top, f.Page.Margins.Right, f.Page.Margins.Bottom });
            Assert.Equal(new[] { 90f, 40f }, new[] { f.Dimensions.Label.Width, f.Dimensions.Label.Height });
            Assert.Equal(new[] { 2, 1 }, new[] { f.Page.Layout.Columns, f.Page.Layout.Rows });
            Assert.Equal(2, doc.Labels.Count);
            Assert.Same(doc.Labels[0], doc.Labels[1]);   // one shared design for both positions
            var items = doc.Labels[0].FloatingObjects;
            Assert.Equal(8, items.Count);
            // One<T> matches the exact runtime type, so an item whose type derives from T is not
            // counted as a T.
            T One<T>() => items.OfType<T>().Single(o => o.GetType() == typeof(T));

            var text = One<TextboxItem>();
            Frame(text, 5, 5, 40, 10);
            Assert.Equal(new[] { 1f, 0.5f }, new[] { text.Style.Margins.Left, text.Style.Margins.Top });
            // Each paragraph is expected to hold exactly one TextPart.
            Assert.Equal(new[] { "Hello", "World" }, text.Content.Select(p => ((TextPart)p.Content.Single()).Text));
            Style ts = ((TextPart)text.Content[0].Content[0]).Style;
            Assert.Equal(new object[] { "Arial", 10f, "bold", "#FF0000", "center" }, new object[] { ts.FontFamily, ts.FontSize, ts.FontWeight, ts.Color, ts.TextAlign });

            var box = One<RectangleItem>();
            Frame(box, 50, 5, 30, 20);
            Assert.Equal("#00FF00", box.Style.BackgroundColor);
            Assert.Equal(0x0000FF, box.Border.TopBorder.Color);
            Assert.Equal(1.417, box.Border.TopBorder.Thickness, 3);                 // 0.5 mm in points

            var line = One<LineItem>();
            Frame(line, 5, 30, 40, 0);
            Assert.Equal(new float?[] { 45, 30 }, new[] { line.X2, line.Y2 });
            Assert.Equal("#123456", line.Style.Color);
            // 0.3 mm in points is 0.3 × 72 / 25.4 ≈ 0.850.
            Assert.Equal(0.850, line.Style.StrokeWidth, 3);

            var circle = One<CircleTextboxItem>();
            Frame(circle, 50, 28, 10, 10);
            // 0.2 mm × 72 / 25.4 ≈ 0.567 pt.
            Assert.Equal(0.567, circle.Border.LeftBorder.Thickness, 3);

            var image = One<ImageItem>();
            Frame(image, 62, 28, 10, 10);
            Assert.True(image.AspectRatio);
            Assert.Equal("data:image/jpeg;base64," + System.Convert.ToBase64String(Png), doc.BlobStore[image.BlobId]);

            var holder = One<SeriesHolder>();
            Series series = Assert.Single(doc.Series);
            Assert.Equal(series.Uid, holder.SeriesUid);
            // Two labels, because the sheet's layout is 2 columns by 1 row.
            Assert.Equal(2, series.LabelCount);
            Frame(series.SeriesObject, 5, 18, 40, 8);
            SeriesPart part = Assert.Single(series.Parts);
            // End is Start plus step for each further label: 100 + (2 − 1) × 5 = 105.
            Assert.Equal(new object[] { "No. ", "100", "105", 5 }, new object[] { part.Prefix, part.Start, part.End, part.Step });

            var barcode = One<BarcodeItem>();
            Frame(barcode, 5, 28, 40, 10);
            Assert.Equal(BarcodeSymbology.Code39, barcode.Symbology);
            Assert.Equal(ChecksumType.Mod43, barcode.ChecksumType);
            Assert.Equal(new object[] { "ABC123", "*", CaptionPosition.Bottom, Allign.Center, 90f, true },
                new object[] { barcode.Caption, barcode.StartPrefix, barcode.CaptionPosition, barcode.CaptionAlign, barcode.Angle, barcode.HumanReadableText });
            // The file holds height M(8) before width M(0.25); the dimensions come back as width
            // 0.25 and height 8.
            Assert.Equal(new[] { 0.25f, 8f }, new[] { barcode.BarDimensions.Width, barcode.BarDimensions.Height });

            var grid = One<TableItem>();
            Frame(grid, 55, 5, 30, 8);
            Assert.Equal(new[] { 1, 2 }, new[] { grid.Rows, grid.Cols });
            Assert.Equal(new[] { 10f, 20f }, grid.ColWidth);
            // Cell [0][1] takes its column width of 20 and the row height of 8, with no X or Y of
            // its own.
            Frame(grid.Cells[0][1], null, null, 20, 8);
            Assert.Equal("#FFFF00", grid.Cells[0][0].Style.BackgroundColor);
            Border cell = grid.Cells[0][1].Border;
            // Cell [0][1] is the right-hand cell, so its top, right and bottom edges lie on the
            // outer frame and carry the 0.3 mm line; its left edge is not checked.
            Assert.All(new[] { cell.TopBorder, cell.RightBorder, cell.BottomBorder }, p => Assert.Equal(0.850, p.Thickness, 3)); // outer frame
        }

        /// <summary>
        /// Uses the same sheet as the first test but sets the fill, corner and caption-series
        /// fields that the first test leaves at zero.
        /// </summary>
        [Fact]
        public void ConvertsFillColoursCornersAndBarcodeSeriesStyle()
        {
            Project project = Convert(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("LMDTST")); w.Z(2).B(0);
                w.Z(3).Str("Styles").Str("").Z(4).M(210).Z(2).M(297);
                w.Z(6).M(10).Z(2).M(15).Z(4).M(5).Z(2).M(20)
                 .Z(4).M(90).Z(2).M(40).S(2).S(1).B(0).Z(3).M(0).Z(2).B(0).Z(1);
                w.B(0).B(0).B(0).Z(9).B(0).Z(3).B(0).Z(7).S(1);
                w.Z(2).B(0).Z(1).S(4);
                // Both corner fields are set to 2 mm, which is expected back as Border.Radius 2.
                w.Obj(LMDType.BOX, 9, 50, 5, 80, 25).Z(4).M(0.5).B(0).Z(1).C(0).Z(4).B(1).Z(1).C(null)
                 .Z(6).B(0).Z(5).M(2).Z(2).M(2);                                         // 2 mm round corners
                // The colour 0x102030 written after B(0) is expected back as the circle's
                // background.
                w.Obj(LMDType.CIRCLE, 9, 50, 28, 60, 38).Z(4).M(0.2).B(0).C(null).Z(3).B(0).Z(1).B(0).C(0x102030).C(null).Z(1).B(0).Z(1);
                w.Obj(LMDType.SEQUENTIALNUMBER, 9, 5, 18, 45, 26).Z(4).M(0).B(5).Z(1).C(null).Z(2).B(0).Z(1).B(0).Z(1)
                 .C(0x102030).C(null).B(0).Z(1).B(0).Z(5).M(0).Z(2).M(0).Z(4).M(0).Z(2).M(0).Z(2).M(0).Z(2).M(0)
                 .B(0).B(0).Z(2).C(0).Str("Arial").B(12).Z(3).M(0).Z(2).M(0).Z(2).M(0).Z(2).M(0).B(0).Z(1)
                 .Str("###").I(1).I(1);
                w.Obj(LMDType.BARCODE, 9, 5, 28, 45, 38).Z(4).M(0).B(5).Z(1).C(null).Z(4)
                 .B(0x04).B(1).Z(2).B(3).Z(1).C(0).C(0xFFFFFF).Str("").Str("")
                 .Z(2).M(8).Z(2).M(0.25).Z(14).Str("Arial").S(8).Z(2).M(0).Z(2).M(0)
                 .B(1).Z(1).B(1).Z(3).M(0).C(0xFF0000).Z(10).B(1).Z(3).Str("###").I(1).I(1).Z(14); // caption series
            });

            Document doc = project.Documents[0];
            var items = doc.Labels[0].FloatingObjects;
            Assert.Equal(2f, items.OfType<RectangleItem>().Single().Border.Radius);
            Assert.Equal("#102030", items.OfType<CircleTextboxItem>().Single().Style.BackgroundColor);
            Assert.Equal("#102030", doc.GetSeriesByUid(items.OfType<SeriesHolder>().Single().SeriesUid).Style.BackgroundColor);
            // The caption series is found through its uid in the document, not stored on the
            // barcode item.
            Style caption = doc.GetSeriesByUid(items.OfType<BarcodeItem>().Single().CaptionSeries.SeriesUid).Style;
            Assert.Equal(new object[] { "#FF0000", 8f, "center", "#FFFFFF" }, new object[] { caption.Color, caption.FontSize, caption.TextAlign, caption.BackgroundColor });
        }

        [Fact]
        public void FormatStringKeepsEveryField()
        {
            Assert.Equal(2, new LMDFormatString("A##00", 1, 1, 3).PartList.Count);      // two fields side by side
            Assert.Equal("X", Assert.Single(new LMDFormatString("###\"X\"", 1, 1, 3).PartList).Suffix);
            Assert.Single(new LMDFormatString("##\"", 1, 1, 3).PartList);                // quote at the end
            // The expected value is computed from DateTime.Now.Year % 100 at run time, so a
            // remainder below 10 is compared without a leading zero.
            Assert.Equal((DateTime.Now.Year % 100).ToString(), Assert.Single(new LMDFormatString("yy", 1, 1, 3).PartList).Start);
        }

        [Fact]
        public void LandscapeSheetTurnsThePage()
        {
            Project project = Convert(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("LMDTST")); w.Z(2).B(0);
                w.Z(3).Str("Landscape").Str("").Z(4).M(210).Z(2).M(297);
                w.Z(6).M(10).Z(2).M(15).Z(4).M(5).Z(2).M(20)
                 .Z(4).M(90).Z(2).M(40).S(2).S(1).B(0).Z(3).M(0).Z(2).B(0).Z(1);
                w.B(1).B(0).B(0).Z(9).B(0).Z(3).B(0).Z(7).S(1);                          // landscape flag
                w.Z(2).B(0).Z(1).S(0);                                                   // a label with no objects
            });

            // The file says 210 x 297; the landscape flag makes the expected size 297 x 210.
            Format f = Assert.Single(project.Documents).Format;
            Assert.Equal(new[] { 297f, 210f }, new[] { f.Page.Size.Width, f.Page.Size.Height });
        }

        [Fact]
        public void NonLmdFileThrows()
        {
            // There is no signature check: the 9th byte is taken as the paper type.
            var e = Assert.Throws<NotImplementedException>(() => Convert(w => w.Write(Encoding.ASCII.GetBytes("Just some text, not a label file."))));
            // The 9th byte is the 'e' of "some" (101), which is no known paper type. The
            // eleven-byte start in the next call reads paper type 0 and then runs out of bytes.
            Assert.Equal("Unknown paper type", e.Message);
            // A valid start that ends too early runs out of bytes.
            Assert.Throws<EndOfStreamException>(() => Convert(w => w.Write(Encoding.ASCII.GetBytes("LMDTST\0\0\0\0\0"))));
        }
    }
}
