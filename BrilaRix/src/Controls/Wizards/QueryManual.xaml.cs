/*
 * Each time this page becomes visible, asks the database import view model to load its tables. Any
 * other DataContext is ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for QueryManual.xaml
    /// </summary>
    public partial class QueryManual : UserControl
    {
        public QueryManual()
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
                    // Called synchronously on the UI thread on every showing, so the tables are
                    // reloaded each time.
                    context.LoadTables();
                }
            }
        }
    }
}
