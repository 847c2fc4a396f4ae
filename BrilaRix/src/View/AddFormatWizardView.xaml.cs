using System.Windows.Controls;
using BrilaRix.Model;
using BrilaRix.ViewModel;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for AddFormatWizardView.xaml
    /// </summary>
    public partial class AddFormatWizardView : UserControl
    {
        public AddFormatWizardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the view model's SelectedFormats in step with the rows picked in the list.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (AddFormatWizardViewModel)DataContext;
            foreach (Format format in e.RemovedItems)
                viewModel.SelectedFormats.Remove(format);
            foreach (Format format in e.AddedItems)
                viewModel.SelectedFormats.Add(format);
        }
    }
}
