/*
 * Checks the exact command text the TSPL2 and EZPL builders produce from units, dpi, gap and
 * offsets, including the clamping and sign rules for offsets. Each test chains setters on a fresh
 * builder, and Command reads the text from the built result. The last test shows that every value
 * must be set before Build, because Build closes the builder and needs a dpi.
 */
using System;
using BrilaRix.Model;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Printer;
using Xunit;

namespace BrilaRix.Tests
{
    // Printer command preambles: the TSPL2 and EZPL builders write the gap and offset commands
    // for a format. (The factory's choice goes through PrinterUtil, which cannot load under
    // mono: its overloads name System.Printing types.)
    public class PrintCommandTests
    {
        /// <summary>
        /// Build's result is cast to NicePrinterCommand, so the cast throws if a builder ever
        /// returns another command type.
        /// </summary>
        private static string Command(IPrintCommandBuilder builder)
        {
            return ((NicePrinterCommand)builder.Build()).Command;
        }

        [Fact]
        public void Tspl2WritesGapShiftAndReference()
        {
            // 3 mm gap is 3 / 25.4 = 0.118 in, printed as 0.12. A -2.54 mm offset is -0.1 in,
            // which is -30 dots at 300 dpi. A 5.08 mm offset is 0.2 in, which is 60 dots.
            var builder = new Tspl2CommandBuilder();
            builder.SetUnits(Unit.Millimeters).SetDpi(300).SetGap(3).SetYOffset(-2.54f).SetXOffset(5.08f);

            Assert.Equal("GAP 0.12,0\r\nSHIFT -30\r\nREFERENCE 60,0\r\n", Command(builder));
        }

        [Fact]
        public void Tspl2ShiftStopsAtOneInchAndNegativeXMovesToTheMargin()
        {
            var builder = new Tspl2CommandBuilder();
            // A 2.5 in Y offset at 203 dpi would be 507 dots but is held to 203, one inch. The
            // negative X offset writes REFERENCE 0 and becomes the left margin instead.
            builder.SetUnits(Unit.Inches).SetDpi(203).SetGap(0.1f).SetYOffset(2.5f).SetXOffset(-0.3f);

            Assert.Equal("GAP 0.10,0\r\nSHIFT 203\r\nREFERENCE 0,0\r\n", Command(builder));
            Assert.Equal(-0.3f, builder.GetMargins().Left);
        }

        [Fact]
        public void RotatedPageMirrorsANegativeXOffset()
        {
            var builder = new Tspl2CommandBuilder();
            // When the page is rotated, -0.5 in becomes +150 dots (0.5 × 300). With no Y offset
            // there is no SHIFT line, and an unset gap prints as 0.00.
            builder.SetUnits(Unit.Inches).SetDpi(300).SetPageRotated(true).SetXOffset(-0.5f);

            Assert.Equal("GAP 0.00,0\r\nREFERENCE 150,0\r\n", Command(builder));
        }

        [Fact]
        public void EzplWritesXAndYOffsets()
        {
            var builder = new EzplCommandBuilder();
            // 1 in × 203 = 203 for ^R. -0.25 × 203 = -50.75, written rounded as -51.
            builder.SetUnits(Unit.Inches).SetDpi(203).SetXOffset(1).SetYOffset(-0.25f);
            Assert.Equal("^R203\r\n~Q-51\r\n", Command(builder));

            var clamped = new EzplCommandBuilder();
            // 50 mm is about 590 dots at 300 dpi, held to +300 (one inch). Positive values keep a
            // "+" sign, and the unset X prints ^R0.
            clamped.SetUnits(Unit.Millimeters).SetDpi(300).SetYOffset(50);
            Assert.Equal("^R0\r\n~Q+300\r\n", Command(clamped));
        }

        [Fact]
        public void BuiltCommandIsClosedAndDpiIsRequired()
        {
            var builder = new EzplCommandBuilder();
            builder.SetUnits(Unit.Inches).SetDpi(203);
            builder.Build();
            Assert.Throws<InvalidOperationException>(() => builder.SetGap(1));

            var noDpi = new Tspl2CommandBuilder();
            noDpi.SetUnits(Unit.Inches).SetYOffset(0.1f);
            Assert.Throws<InvalidOperationException>(() => noDpi.Build());
        }
    }
}
