/*
 * Lets the user move database table names between an available list and a chosen list, by buttons,
 * double-click or drag and drop, with a prefix search over the available names. Every move edits
 * the Tables and SelectedTables collections of the DatabaseDataImportViewModel data context, so
 * both lists follow those collections. Each time the control becomes visible, it clears the view
 * model's JoinQuery and reloads the tables. The loaded list is kept as the source the search
 * filters from.
 */
using BrilaRix.Controls.Wizards.DatabaseImport;
using BrilaRix.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for SelectTablesForQuery.xaml
    /// </summary>
    public partial class SelectTablesForQuery : UserControl
    {
        /// <summary>
        /// Holds the Tables collection captured by the last LoadTables; FilterTables filters from
        /// this rather than from the current, possibly already filtered Tables.
        /// </summary>
        private IEnumerable<string>_unfilteredList;
        public SelectTablesForQuery()
        {
            InitializeComponent();
        }


        #region Events

        /// <summary>
        /// Hiding the control also raises this event but does nothing. On each show, a join query
        /// built on an earlier visit is dropped before the table list is reloaded.
        /// </summary>
        private void WizardWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                (DataContext as DatabaseDataImportViewModel).JoinQuery = "";
                LoadTables();
            }
        }


        public void MoveToUse_Click(object sender, RoutedEventArgs e)
        {
            MoveToUse();
        }


        public void MoveToAvailable_Click(object sender, RoutedEventArgs e)
        {
            MoveToAvailable();
        }

        /// <summary>
        /// A drop on the available list treats the dragged string as a table to give back; data
        /// that is not a string yields null and is ignored.
        /// </summary>
        public void AvailableTables_Drop(object sender, DragEventArgs e)
        {
            if (sender is ListBox)
            {
                var data = e.Data.GetData(typeof(string));
                if (data != null)
                {
                    UnselectTable((string)data);
                }
            }
        }


        public void TablesToUse_Drop(object sender, DragEventArgs e)
        {
            if (sender is ListBox)
            {
                var data = e.Data.GetData(typeof(string));
                if (data != null)
                {
                    SelectTable((string)data);
                }
            }
        }

        /// <summary>
        /// The drag starts when the pointer moves with the left button pressed, with the current
        /// selection, and the move is applied by the target list's Drop handler.
        /// </summary>
        private void AvailableTables_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var listbox = sender as ListBox;

            if (listbox != null && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                var data = listbox.SelectedItem;
                if (data != null)
                {
                    DragDrop.DoDragDrop(listbox, data, DragDropEffects.Move);
                }
            }
        }

        private void AvailableTables_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MoveToUse();
        }


        private void TablesToUse_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MoveToAvailable();
        }


        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchObj = sender as TextBox;
            if(searchObj != null)
            {
                // A non-empty search shows the close icon and filters; an empty one reloads the
                // full list from the view model instead of filtering.
                if (!String.IsNullOrEmpty(searchObj.Text))
                {
                    ToggleImageButton("pack://application:,,,/BrilaRix;component/Resources/Images/Icons/close16.png");
                    FilterTables(searchObj.Text);
                }
                else
                {
                    LoadTables();
                }             
            }
        }


        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The icon works as a clear button only while there is search text; clicking it on an
            // empty box does nothing.
            if (!String.IsNullOrEmpty(SearchTextBox.Text))
            {
                SearchTextBox.Clear();
                LoadTables();
                ToggleImageButton("pack://application:,,,/BrilaRix;component/Resources/Images/Icons/search.png");
            }
        }

        #endregion


        #region Helpers

        private void MoveToUse()
        {
            var item = AvailableTables.SelectedItem;
            if (item != null)
            {
                SelectTable((string)item);
            }
        }
        private void MoveToAvailable()
        {
            var item = TablesToUse.SelectedItem;
            if (item != null)
            {
                UnselectTable((string)item);
            }
        }


        /// <summary>
        /// The Contains check keeps a name from appearing twice in the chosen list when the same
        /// table is moved or dropped again. Otherwise the name leaves Tables and joins
        /// SelectedTables.
        /// </summary>
        private void SelectTable(string table)
        {
            var viewModel = DataContext as DatabaseDataImportViewModel;
            if (!viewModel.SelectedTables.Contains(table))
            {
                viewModel.Tables.Remove(table);
                viewModel.SelectedTables.Add((string)table);
            }
        }


        /// <summary>
        /// This mirrors SelectTable: a name already in Tables is left alone, so repeated drops onto
        /// the available list add no duplicates.
        /// </summary>
        private void UnselectTable(string table)
        {
            var viewModel = DataContext as DatabaseDataImportViewModel;
            if (!viewModel.Tables.Contains(table))
            {
                viewModel.SelectedTables.Remove(table);
                viewModel.Tables.Add((string)table);
            }
        }


        /// <summary>
        /// Swaps the search box icon; the pack URI names an image resource inside the application
        /// assembly.
        /// </summary>
        private void ToggleImageButton(string img)
        {
            BitmapImage bitmap = new BitmapImage(new Uri(img, UriKind.RelativeOrAbsolute));
            ResetSearchImg.Source = bitmap;
        }


        /// <summary>
        /// Asks the view model to reload, then keeps the resulting Tables collection as the search
        /// source; without a view model, both are left untouched.
        /// </summary>
        private void LoadTables()
        {
            var viewModel = DataContext as DatabaseDataImportViewModel;
            if(viewModel != null)
            {
                viewModel.LoadTables();
                _unfilteredList = viewModel.Tables;
            }
        }


        /// <summary>
        /// Upper-cases the input, keeps the cached names that start with it and are not already
        /// chosen, and replaces Tables with a new collection. For example, input "or" becomes "OR"
        /// and keeps "ORDERS", unless ORDERS is already in SelectedTables.
        /// </summary>
        private void FilterTables(string inputText)
        {
            var viewModel = DataContext as DatabaseDataImportViewModel;
            inputText = inputText.ToUpper();
            var list = _unfilteredList.Where(t=>t.StartsWith(inputText) && !viewModel.SelectedTables.Contains(t));
            viewModel.Tables = new System.Collections.ObjectModel.ObservableCollection<string>(list);
        }

        #endregion
    }
}
