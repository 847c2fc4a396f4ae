using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.PrintDoc;
using BrilaRix.ViewModel;

namespace BrilaRix
{
    /// <summary>
    /// The EB digital printer prints without the print dialog: on the printer and with the ticket
    /// of the document's printer settings, through the same printing as the dialog's OK (the labels
    /// read back from the editor, the input fields asked for through the inputs dialog).
    /// </summary>
    public static class EBDigitalPrinterUtil
    {
        public static void PrintDocumentSilently(Document document, PrinterInfo printerInfo, JsLabelEditorWrapper labelEditor, IDialogService resolvingInputsDialogService)
        {
            var printDialog = new PrintDialog
            {
                PrintQueue = PrinterUtil.GetInstance().GetPrintQueueByPrinterName(printerInfo.PrinterName),
                PrintTicket = printerInfo.PrintTicket
            };
            SelectPrinterDialogViewModel viewModel = ViewModelSource.Create(() => new SelectPrinterDialogViewModel(document, resolvingInputsDialogService));
            viewModel.LabelsNumber = document.Labels.Count;
            viewModel.LabelEditor = labelEditor;
            viewModel.Print(printDialog);
        }
    }
}
