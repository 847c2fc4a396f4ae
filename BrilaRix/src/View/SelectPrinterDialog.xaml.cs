/*
 * Code-behind for a printer selection control whose DataContext must be a
 * SelectPrinterDialogViewModel, since every handler casts to it. The properties button reads the
 * selected printer's name and device settings and disables both the OK command and itself. It then
 * shows the printer properties dialog on a separate thread and restores both on the UI thread. On
 * failure the user may reset to the printer's default settings through RefreshPrinterSettings. A
 * selection change re-enables OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using BrilaRix.PrintDoc;
using BrilaRix.ViewModel;
using BrilaRix.CommonUtils;
namespace BrilaRix.View
{
    public partial class SelectPrinterDialog : UserControl
    {
        public SelectPrinterDialog()
        {
            this.InitializeComponent();
        }

        protected void OnPrinterPropertiesClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A DataContext of another type throws here and lands in the outer catch.
                SelectPrinterDialogViewModel viewModel = (SelectPrinterDialogViewModel)DataContext;

                Window wnd = Window.GetWindow(this);
                IntPtr handle = new WindowInteropHelper(wnd).Handle;

                byte[] devMode = viewModel.GetDevMode();
                string printerName = viewModel.GetPrinterName(viewModel.SelectedPrintQueue);

                DefaultDialogCommand command = (DefaultDialogCommand)viewModel.OkCommand.Command;
                // OK and the properties button stay disabled until the worker thread reports back
                // below.
                command.Enabled = false;

                BtnProperties.IsEnabled = false;
                Dispatcher uiDispatcher = Dispatcher.CurrentDispatcher;
                Thread t = new Thread(delegate ()
                {
                    Exception error = null;
                    try
                    {
                        viewModel.ShowPropertiesDialog(handle, devMode, printerName, false);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    // Invoke runs on the UI thread, which owns the button, command and message
                    // box, and the worker waits until it finishes.
                    uiDispatcher.Invoke(() =>
                    {
                        BtnProperties.IsEnabled = true;
                        command.Enabled = true;
                        // Makes WPF re-query CanExecute so controls bound to commands see the
                        // restored state.
                        CommandManager.InvalidateRequerySuggested();
                        if (error != null && MessageBox.Show("OnPrinterPropertiesClick: Unable to show properties dlg due to error - " + error.Message + "\n " +
                                "Would you like to reset printer properties and try again?", "Error",
                                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                            RefreshPrinterSettings();
                    });
                });
                t.Start();
            }
            catch (Exception ex)
            {
                // Failures before the thread starts, such as a bad cast, are offered the same
                // reset as failures inside the dialog.
                MessageBoxResult result
                    = MessageBox.Show("OnPrinterPropertiesClick: Unable to show properties dlg due to error - " + ex.Message + "\n " +
                        "Would you like to reset printer properties and try again?", "Error",
                        MessageBoxButton.YesNo);

                if (result == MessageBoxResult.Yes)
                    RefreshPrinterSettings();
            }
        }

        /// <summary>
        /// Replaces the view model's printer info with the default device settings of the selected
        /// printer, or of the document's default printer when the name is null or empty; errors are
        /// shown in a message box, not rethrown.
        /// </summary>
        protected virtual void RefreshPrinterSettings()
        {
            try
            {
                SelectPrinterDialogViewModel viewModel = (SelectPrinterDialogViewModel)DataContext;

                string printerName = viewModel.GetPrinterName(viewModel.SelectedPrintQueue);

                PrinterUtil printerUtil = PrinterUtil.GetInstance();

                if (string.IsNullOrEmpty(printerName))
                    printerName = printerUtil.GetDefaultPrinter(viewModel.Document);

                byte[] devMode = printerUtil.GetDefaultDevMode(printerName);

                viewModel.ResetPrinterInfo(devMode, printerName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to refresh printer settings: " + ex.Message);
            }            
        }

        private void SelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (SelectPrinterDialogViewModel)DataContext;
            DefaultDialogCommand command = (DefaultDialogCommand)viewModel.OkCommand.Command;
            command.Enabled = true;
        }
    }
}
