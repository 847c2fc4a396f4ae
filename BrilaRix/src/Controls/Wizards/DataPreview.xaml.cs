/*
 * Whenever this page becomes visible with a database import view model, clears that model's Data
 * and reloads SQL data on a background thread. Any other DataContext is ignored.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for DataPreview.xaml
    /// </summary>
    public partial class DataPreview : UserControl
    {
        public DataPreview()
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
                    Task.Run(() => {
                        // Cleared first, so rows from an earlier load are gone while the new query
                        // runs.
                        context.Data = null;
                        context.LoadSQLData();
                    });
                }
            }
        }
    }
}
