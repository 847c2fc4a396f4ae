/*
 * Runs the image table processing each time this page is shown and reports the outcome. The
 * loading bar appears, the view model's Tables are cleared, and ProccessImageData runs on a
 * background thread. The continuation then returns to the UI thread through the Dispatcher. There
 * it hides the bar and either shows a "no results" label or reveals the full data grid. Checking a
 * box asks the view model to recompute whether the next page can be selected.
 */
using BrilaRix.Controls.Wizards;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using BrilaRix.ViewModel;

namespace BrilaRix.Controls.Wizards
{
    public partial class ImageTableSelect : UserControl
    {
        public ImageTableSelect()
        {
            InitializeComponent();
        }

        private void WizardWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible) { return; }
     
            EmptyResultLabel.Visibility = Visibility.Collapsed;
            LoadingBar.Visibility = Visibility.Visible;

            DataImportViewModel vm = this.DataContext as DataImportViewModel;
            // Without a view model or a file name there is nothing to process, so the bar is
            // hidden again.
            if (vm == null || vm.FileName == null) { 
                LoadingBar.Visibility = Visibility.Collapsed;
                return; 
            }

            vm.Tables.Clear();
            // ContinueWith has no options, so the continuation runs whether processing succeeded
            // or threw.
            Task.Run(() =>{
               vm.ProccessImageData();
            }).ContinueWith(t =>
                {
                    // The controls belong to the UI thread, so the continuation cannot touch them
                    // directly from the pool thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
			            try
			            {
                            LoadingBar.Visibility = Visibility.Collapsed;

                            // An exception here, such as one raised while reading vm.Data, goes to
                            // the catch and is shown in the label.
                            if(vm.Data.Length == 0)
                            {
                                EmptyResultLabel.Content = BrilaRix.Resources.Localization.Messages.Resources.NoResultsFound;
                                EmptyResultLabel.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                FullDataGrid.Visibility = Visibility.Visible;
                            }

			            }
			            catch (Exception ex)
					    {
						    EmptyResultLabel.Content = BrilaRix.Resources.Localization.Controls.Resources.ERROR + Environment.NewLine + ex.Message;
                            EmptyResultLabel.Visibility = Visibility.Visible;
					    }
                    }));
                });
        }

        private void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as DataImportViewModel;
            // Does nothing when DataContext is not a DataImportViewModel.
            vm?.UpdatePdfCanSelectPage3();
        }
    }
}
