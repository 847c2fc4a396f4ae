/*
 * Prepares the database import view model whenever this page is shown, and lets the user select
 * whole grid columns by clicking their headers. Clicking without Ctrl replaces the selection,
 * while Ctrl adds to it. Row headers show row numbers shifted by the view model's start point. The
 * view model used for numbering is fetched from DataContext on the first row load and cached in
 * _vm.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for DataFormatting.xaml
    /// </summary>
    public partial class DataFormatting : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set on the first row load and never refreshed, so numbering keeps using the first view
        /// model it finds.
        /// </summary>
        private BrilaRix.ViewModel.DatabaseDataImportViewModel _vm;
        public DataFormatting()
        {
            InitializeComponent();
        }

        private void WizardWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(this.IsVisible)
            {
                ViewModel.DatabaseDataImportViewModel context = this.DataContext as ViewModel.DatabaseDataImportViewModel;
                if(context != null)
                {
                    // Runs off the UI thread in this order: reset the view model, load data
                    // information, then rebuild the fields collection.
                    Task.Run(() => {
                        context.Reset();
                        context.LoadDataInformation();
                        context.UpdateFieldsCollection();
                    });
                }
            }
        }

        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Get clicked column object
            var selectedColumn = sender as DataGridColumnHeader;
            if (selectedColumn == null) { return; }

            // Check if we need to clear
            if (((Keyboard.Modifiers & ModifierKeys.Control) <= 0))
                this.ImportGrid.SelectedCells.Clear();

            // A column that already has any selected cell is left as it is, so a Ctrl-click on it
            // does not deselect it.
            if (IsSelectedColumn(selectedColumn.Column.DisplayIndex)) { return; }

            // Loop over column cells
            foreach (var row in this.ImportGrid.Items)
            {
                // Select cell
                this.ImportGrid.SelectedCells.Add(new DataGridCellInfo(row, selectedColumn.Column));
            }
        }

        // Checks if column is already selected
        private bool IsSelectedColumn(int column)
        {
            // Matches by DisplayIndex, which is the column's current on-screen position.
            foreach (var item in this.ImportGrid.SelectedCells)
                if (item.Column.DisplayIndex == column)
                    return true;

            return false;
        }

        // Display row number
        private void ImportGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            int addIndex = 1;
            if (_vm == null){ _vm = this.DataContext as BrilaRix.ViewModel.DatabaseDataImportViewModel; }
            if (_vm != null) { addIndex += _vm.StartPoint.X; }
            // For example, row index 0 with StartPoint.X of 4 shows 5, and with no view model the
            // first row shows 1.
            e.Row.Header = e.Row.GetIndex() + addIndex;
        }
    }
}
