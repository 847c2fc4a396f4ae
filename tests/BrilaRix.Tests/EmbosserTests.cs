/*
 * Drives the embosser print builders end to end and compares their frames character for character.
 * Each builder test makes an EmbosFormat, hands text to AddTextLabel with a line style, then calls
 * BuildPrint with a label style. It then checks FormatData, EmbossingData and, for PES 400,
 * AckRequest. The last test reaches PES 400 through PES400Document, starting from a whole
 * Document. Every test creates its own format and builder, so nothing is shared between them.
 */
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Embosser;
using BrilaRix.PrintDoc.Embosser.Embosser20.DocumentProcessing;
using BrilaRix.PrintDoc.Embosser.Model;
using Xunit;

namespace BrilaRix.Tests
{
    // PES 197: labels become a format frame (font, spacing, Y, X per line) and an embossing
    // frame (the lines), each framed by SOH, address, STX, command and ETX.
    public class EmbosserTests
    {
        /// <summary>
        /// A new format is returned on each call, so no test sees another's changes. 500 / 48 gives
        /// 10 whole characters per line, and 300 / 100 gives room for three lines.
        /// </summary>
        private static EmbosFormat Format()
        {
            return new EmbosFormat
            {
                Font = EmbosFormat.FontNormal, Spacing = EmbosFormat.Spacing10,
                Width = 500, Height = 300, CharWidth = 48, CharHeight = 60, LineHeight = 100
            };
        }

        [Fact]
        public void Pes197LabelBecomesFormatAndEmbossingFrames()
        {
            var builder = new EmbosPrintBuilder(Format());
            // Char wrap cuts inside a word at the 10-character limit, and the newline starts a
            // line of its own, so three lines result.
            builder.AddTextLabel("hello world\nline 2", new EmbosLineStyle { HorizontalAlign = "left", WordWrap = "char" });

            var print = builder.BuildPrint(new EmbosLabelStyle { VerticalAlign = "top" });

            // The expected Y values step down by the line height, 220, 120 and 20, for three
            // top-aligned lines in the 300-high label; X is 0 for left alignment.
            Assert.Equal("\u000131\u0002F]01" + "01002200000" + "01001200000" + "01000200000" + "\u0003", print.FormatData());
            // Text is upper-cased and lines are joined by carriage returns.
            Assert.Equal("\u000131\u0002T]01HELLO WORL\rD\rLINE 2\u0003", print.EmbossingData());
        }

        [Fact]
        public void CentredLineIsShiftedAndUnsupportedCharactersDropped()
        {
            var builder = new EmbosPrintBuilder(Format());
            builder.AddTextLabel("ab_c", new EmbosLineStyle { HorizontalAlign = "center", WordWrap = "char" });

            var print = builder.BuildPrint(new EmbosLabelStyle { VerticalAlign = "middle" });

            // 3 of 10 characters: (10 - 3) * 48 / 2 = 168; one line of 100 in 300, middle: Y 120
            Assert.Equal("\u000131\u0002F]01" + "01001200168" + "\u0003", print.FormatData());
            Assert.Equal("\u000131\u0002T]01ABC\u0003", print.EmbossingData());
        }

        [Fact]
        public void WordWrapBreaksTheLastWordsToo()
        {
            var builder = new EmbosPrintBuilder(Format());
            builder.AddTextLabel("HELLO WORLD", new EmbosLineStyle { HorizontalAlign = "left", WordWrap = "word" });

            // RawLines holds the wrapped lines before BuildPrint. "HELLO WORLD" is 11 characters
            // against a limit of 10, so word wrap moves WORLD whole to a second line instead of
            // splitting it.
            Assert.Equal(new[] { "HELLO", "WORLD" }, builder.RawLines.ConvertAll(l => l.Text));
        }

        [Fact]
        public void LinesBelowTheLabelAreLeftOut()
        {
            var builder = new EmbosPrintBuilder(Format());
            builder.AddTextLabel("1\n2\n3\n4", new EmbosLineStyle { HorizontalAlign = "left", WordWrap = "char" });

            var print = builder.BuildPrint(new EmbosLabelStyle { VerticalAlign = "top" });

            Assert.Equal("\u000131\u0002T]011\r2\r3\u0003", print.EmbossingData());
        }
    
        [Fact]
        public void Pes400LabelBecomesStepCoordinates()
        {
            // Millimetres; a char width other than 13 selects 12 characters per inch, font F2.
            var format = new EmbosFormat { Width = 50, Height = 20, LeftOffset = 2, BottomOffset = 1, CharWidth = 9, LineHeight = 5.1 };
            var builder = new Embos400PrintBuilder(format);
            builder.AddTextLabel("Rack 12\nPort 3", new EmbosLineStyle { HorizontalAlign = "center", WordWrap = "char" });

            var print = builder.BuildPrint(new EmbosLabelStyle { VerticalAlign = "top" });

            // 50 mm is 275.6 steps of 0.1814 mm: 24 characters of 11.67 steps; card 115 x 286 steps
            Assert.Equal(24, builder.MaxCharactersPerLine);
            // The first group after the command is the card size. Each later group is one line's
            // Y, X and font, and the two lines are 28 steps apart.
            Assert.Equal("\u000131\u0002F]01" + "Y115X286" + "Y16X107F2" + "Y44X113F2" + "\u0003", print.FormatData());
            Assert.Equal("\u000131\u0002T]01RACK 12\rPORT 3\u0003", print.EmbossingData());
            // The acknowledge request carries address 31, the same address that heads both frames.
            Assert.Equal("SELECT\u000431\u0005", print.AckRequest());
        }

        [Fact]
        public void Pes400OffsetsAreStepsAndBottomRightLinesStayOnTheLabel()
        {
            // Compared with the previous test, TopOffset 2 and RightOffset 3 grow the expected
            // card from 115 x 286 to 126 x 303 steps.
            var format = new EmbosFormat { Width = 50, Height = 20, LeftOffset = 2, BottomOffset = 1, TopOffset = 2, RightOffset = 3, CharWidth = 9, LineHeight = 5.1 };
            var builder = new Embos400PrintBuilder(format);
            builder.AddTextLabel("Rack 12\nPort 3", new EmbosLineStyle { HorizontalAlign = "right", WordWrap = "char" });

            var print = builder.BuildPrint(new EmbosLabelStyle { VerticalAlign = "bottom" });

            // card 126 x 303 steps; two lines of 28 end at the label's bottom, flush right
            Assert.Equal("\u000131\u0002F]01" + "Y126X303" + "Y81X204F2" + "Y109X216F2" + "\u0003", print.FormatData());
        }

        [Fact]
        public void Pes400TextPartWithoutWordWrapIsWrappedByCharacter()
        {
            // A 2-inch label on a one-row page; its inline text part's style has no word-wrap value.
            var document = new Document
            {
                Format = new Format
                {
                    Page = new Page { Layout = new Layout { Rows = 1, Columns = 1 }, Margins = new Margins(), Size = new Size { Width = 3, Height = 2 } },
                    Dimensions = new Dimensions { Label = new Size { Width = 2, Height = 1 }, Repeat = new Size { Width = 2, Height = 1 } }
                },
                Labels = new List<Label> { new Label { InlineContent = new List<ContentItem> { new TextPart { Text = "RACK 12", Style = new Style { FontSize = 13 } } } } }
            };
            var pes400 = new PES400Document(new DocumentWrapper(document));
            // The acknowledge request is made before the first page is taken; its return value is
            // not checked.
            pes400.GetAcknowledgeRequest("31".ToCharArray());

            // A true result means a page was produced; CurrentPage then holds its embossing frame
            // as a character sequence.
            Assert.True(pes400.GetNextPage());
            Assert.Equal("\u000131\u0002T]01RACK 12\u0003", new string(pes400.CurrentPage.Text.ToArray()));
        }
    }
}
