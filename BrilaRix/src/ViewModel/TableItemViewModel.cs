/*
 * View-models that present extracted tables as selectable items, each built from rows of cell
 * strings and holding them in observable collections for binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BrilaRix.ViewModel
{
    public class TableItemViewModel : INotifyPropertyChanged
    {
        public int Index { get; }
        /// <summary>
        /// Index is zero-based, so the title is one-based: index 0 shows "Table 1".
        /// </summary>
        public string Title => $"Table {Index + 1}";
        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            // Notification is raised only when the value changes, so setting the same value again
            // does not fire PropertyChanged.
            set { if (_isSelected != value) { _isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
        }

        public ObservableCollection<TableRowViewModel> Rows { get; }

        public TableItemViewModel(int index, List<List<string>> rows)
        {
            Index = index;
            // Each inner list becomes one TableRowViewModel; the outer order of rows is kept.
            Rows = new ObservableCollection<TableRowViewModel>(
                rows.Select(r => new TableRowViewModel(r))
            );
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    public class TableRowViewModel
    {
        public ObservableCollection<string> Cells { get; }
        public TableRowViewModel(IEnumerable<string> cells)
        {
            // Cells are copied into a new collection, so later changes to the source list are not
            // seen here.
            Cells = new ObservableCollection<string>(cells);
        }
    }
}
