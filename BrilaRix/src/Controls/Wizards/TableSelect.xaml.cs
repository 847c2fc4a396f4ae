/*
 * Reads the PDF tables each time this page is shown and fills the view model's Tables with one
 * TableItemViewModel per table. The reading runs on a background thread, and the results are
 * applied on the UI thread through the Dispatcher. Each table's DataGrid then builds its own text
 * columns when it loads. The first row of a table supplies the column headers, and the remaining
 * rows become the grid's items.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;

namespace BrilaRix.Controls.Wizards
{
    public partial class TableSelect : UserControl
    {
        public TableSelect()
        {
            InitializeComponent();
        }

        private void WizardWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible) { return; }

            EmptyResultLabel.Visibility = Visibility.Collapsed;
            LoadingBar.Visibility = Visibility.Visible;
            
            BrilaRix.ViewModel.DataImportViewModel vm = this.DataContext as BrilaRix.ViewModel.DataImportViewModel;
            // With no view model or file name there is nothing to read, so the bar is hidden again
            // and the method returns.
            if(vm == null || vm.FileName == null) { 
                LoadingBar.Visibility = Visibility.Collapsed;
                return; 
            }

            // Process all data from the pdf file
            vm.Tables.Clear();
            // The continuation runs even if ReadPDFFile throws; t.Result then rethrows wrapped in
            // an AggregateException, which the catch turns into the generic error label.
            Task.Run(() => vm.ReadPDFFile()).ContinueWith(t =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
			            try
			            {
							// Close loading
					        LoadingBar.Visibility = Visibility.Collapsed;

							// Show no data
							var pdfTables = t.Result;
							// An empty result still goes on to the page-3 update, and the loop
							// below then adds nothing.
							if (!pdfTables.Any())
							{
								EmptyResultLabel.Content = BrilaRix.Resources.Localization.Messages.Resources.PDFNoTables;
								EmptyResultLabel.Visibility = Visibility.Visible;
							}
			
							// Fill grids with tables
			                vm.UpdatePdfCanSelectPage3();
                            for (int i = 0; i < pdfTables.Count; i++)
                            {
                                // The table's position in the result list is passed along with the
                                // table.
                                BrilaRix.ViewModel.TableItemViewModel newTable = new ViewModel.TableItemViewModel(i, pdfTables[i]);
                                vm.Tables.Add(newTable);
                            }
			            }
			            catch
			            {
							EmptyResultLabel.Content = BrilaRix.Resources.Localization.Controls.Resources.ERROR;
							EmptyResultLabel.Visibility = Visibility.Visible;
			            }
                    }));
                });
        }

        // Dynamic column generation
        private void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            // Loaded can fire again when the grid is shown again, and the existing columns stop a
            // second set from being added.
            if (dataGrid == null || dataGrid.Columns.Count > 0) return;

            var tableVM = dataGrid.DataContext as BrilaRix.ViewModel.TableItemViewModel;
            if (tableVM == null || tableVM.Rows == null || tableVM.Rows.Count == 0) return;

            var headerRow = tableVM.Rows[0];
            if (headerRow == null || headerRow.Cells == null) return;

            // Find max column count
            int maxColumns = 0;
            // The header row is part of Rows, so it is already counted here.
            foreach (var row in tableVM.Rows)
            {
                if (row?.Cells != null && row.Cells.Count > maxColumns)
                    maxColumns = row.Cells.Count;
            }
            if (headerRow.Cells.Count > maxColumns)
                maxColumns = headerRow.Cells.Count;

            // Generate columns
            for (int i = 0; i < maxColumns; i++)
            {
                // For example, header cells ["Name", ""] with three columns give the headers
                // "Name", "Col 2" and "Col 3".
                string headerText = i < headerRow.Cells.Count ? headerRow.Cells[i] : string.Empty;
                // Each column binds to Cells[i] of its row item, so a row with fewer cells has no
                // value at that index.
                DataGridTextColumn column = new DataGridTextColumn
                {
                    Header = string.IsNullOrWhiteSpace(headerText) ? $"Col {i + 1}" : headerText,
                    Binding = new System.Windows.Data.Binding($"Cells[{i}]")
                };
                dataGrid.Columns.Add(column);
            }

            // Skip header row for rows
            dataGrid.ItemsSource = tableVM.Rows.Skip(1);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
			var vm = this.DataContext as BrilaRix.ViewModel.DataImportViewModel;
			vm?.UpdatePdfCanSelectPage3();
		}
    }
}
