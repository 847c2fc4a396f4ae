/*
 * Each time this page becomes visible, calls ResetMetadata on the database import view model. Any
 * other DataContext is ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for SelectQueryType.xaml
    /// </summary>
    public partial class SelectQueryType : UserControl
    {
        public SelectQueryType()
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
                    // Runs on every showing, not only the first, and on the UI thread.
                    context.ResetMetadata();
                }
            }
        }
    }
}
