/*
 * Adds an error message to the progress dialog view model and runs its action on a
 * BackgroundWorker. When the work completes, a non-null ErrorMsg is shown in a message box.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.Windows;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    [POCOViewModel]
    public class ExtendedProgressDialogViewModel : ProgressDialogViewModel
    {
        /// <summary>
        /// Returns null here; the DevExpress POCO view model supplies the registered message box
        /// service through this virtual property.
        /// </summary>
        protected virtual IMessageBoxService MessageBoxService
        {
            get { return null; }
        }

        public string ErrorMsg { get; set; }

        public ExtendedProgressDialogViewModel(ProgressMethod action)
            : base(action)
        {
        }

        public void RunActionInBackgroundWorker()
        {
            var worker = new System.ComponentModel.BackgroundWorker();
            // Action runs on a pool thread, while the completed handler runs on the thread that
            // started the worker when that thread has a synchronization context, such as the UI
            // thread.
            worker.DoWork += (o, ea) => { Action.Invoke(); };
            worker.RunWorkerCompleted += (o, ea) =>
            {
                if (ErrorMsg != null)
                {
                    this.MessageBoxService.Show(ErrorMsg, Controls.ERROR, MessageBoxButton.OK);
                }
            };
            worker.RunWorkerAsync();
        }
    }
}
