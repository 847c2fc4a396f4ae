using System.Linq;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Printer;
using com.epson.label.driver;
using Xunit;

namespace BrilaRix.Tests
{
    // The Epson label printers' media layout, written through the Epson driver's stand-in by the
    // command that PrintCommandBuilderFactory picks for a CW-C6500 (its name upper-cased).
    public class EpdiMediaLayoutTests
    {
        private class LayoutCommand : EpdiCommandBuilder.EpdiPrinterCommand
        {
            public LayoutCommand(EpdiCommandBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Makes the protected DoApply callable, so the layout can be written without a print
            /// job.
            /// </summary>
            public void ApplyTo(EPDMControl control) => DoApply(control);
        }

        [Fact]
        public void ReprintingAButtCutFormatKeepsAutoCut()
        {
            const string printer = "EPSON CW-C6500 REPRINT";
            var builder = new EpdiCommandBuilder(printer);
            builder.SetUnits(Unit.Millimeters).SetPageSize(new Size { Width = 50, Height = 30 }).SetFormatName("T50X030")
                .SetMediaType(new MediaType { Name = "Die-cut Label(Gap)" }).SetCutType(CutType.Butt);
            var control = EPDMControl.GetInstance();
            control.Open(printer, "FILE:");

            var command = new LayoutCommand(builder);
            // Applied twice on purpose: the second run finds the layout already registered under
            // this name, and it must still keep auto-cut after the last page.
            command.ApplyTo(control);
            command.ApplyTo(control);

            // Single also checks that the second apply did not add a duplicate layout of the same
            // name.
            var layout = control.GetMediaLayoutList_4(out _).Single(l => l.StrMediaLayout == "T50X030");
            Assert.Equal(AutocutID.EPDM_AUTOCUT_ON_ONLY_AFTER_LAST_PAGE, layout.Autocut);
            Assert.Equal(MediaTypeID.EPDM_MEDIATYPE_DIECUT, layout.MediaType);
        }
    }
}
