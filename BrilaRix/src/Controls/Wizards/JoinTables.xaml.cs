/*
 * Each time this page becomes visible with a database import view model, asks that model to build
 * its join query. This call runs on the UI thread.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrilaRix.Controls.Wizards
{
    public partial class JoinTables : UserControl
    {
        public JoinTables()
        {
            InitializeComponent();
        }

        private void WizardWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                ViewModel.DatabaseDataImportViewModel context = this.DataContext as ViewModel.DatabaseDataImportViewModel;
                if (context != null)
                {
                    // Unlike the pages that use Task.Run, this call blocks the UI thread until it
                    // returns.
                    context.BuildJoinQuery();
                }
            }
        }
    }
}
