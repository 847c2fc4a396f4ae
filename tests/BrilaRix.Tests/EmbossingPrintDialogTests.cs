using System.Collections.Generic;
using BrilaRix.Model;
using BrilaRix.ViewModel;
using DevExpress.Mvvm.POCO;
using Xunit;

namespace BrilaRix.Tests
{
    // The embossing print dialog's job for a PES 197 (EmbossingPrinterDialogViewModel.Print), which
    // runs behind the progress dialog.
    public class EmbossingPrintDialogTests
    {
        [Fact]
        public void RangeBeyondTheLabelsClosesTheProgressAndReportsTheError()
        {
            var document = new Document
            {
                Name = "Tags", Labels = new List<Label> { new Label() },
                Format = new Format { PrinterType = new PrinterType { Name = "PES 197 / PES 197E" } }
            };
            var dialog = ViewModelSource.Create(() => new EmbossingPrinterDialogViewModel(document));
            dialog.PrintAllPages = false;
            // The document has a single label, so a range from 3 to 3 selects no label that
            // exists.
            dialog.RangeFrom = dialog.RangeTo = 3;
            bool closed = false;
            // The job calls CloseHandle to close the progress dialog; the flag records that it
            // did.
            var progress = new ExtendedProgressDialogViewModel(p => { }) { CloseHandle = () => closed = true };

            dialog.Print(progress);

            // Even when the job fails, the progress dialog has to be closed, and the error goes to
            // ErrorMsg.
            Assert.True(closed);
            Assert.NotNull(progress.ErrorMsg);
        }
    }
}
