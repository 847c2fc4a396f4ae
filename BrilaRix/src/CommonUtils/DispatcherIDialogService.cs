/*
 * Wraps another IDialogService so that ShowDialog runs on the given dispatcher's thread, blocking
 * the caller until the dialog returns.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using DevExpress.Mvvm;

#pragma warning disable 0420 // A reference to a volatile field will not be treated as volatile

namespace BrilaRix.CommonUtils
{
    public class DispatcherIDialogService : IDialogService
    {
        public DispatcherIDialogService(IDialogService dialogService, Dispatcher dispatcher)
        {
            DialogService = dialogService;
            Dispatcher = dispatcher;
        }

        public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
        {
            // The lock serializes callers, since each writes the shared Result field before
            // returning it. Any exception from the wrapped service is swallowed, and the caller
            // gets null.
            lock (this)
            {
                Dispatcher.Invoke(delegate
                {
                    try
                    {
                        Result = DialogService.ShowDialog(dialogCommands, title, documentType, viewModel, parameter, parentViewModel);
                    }
                    catch
                    {
                        Result = null;
                    }
                });

                return Result;
            }
        }

        protected IDialogService DialogService;
        protected Dispatcher Dispatcher;

        protected volatile UICommand Result;
    }
}
