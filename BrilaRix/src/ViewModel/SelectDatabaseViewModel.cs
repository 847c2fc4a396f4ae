/*
 * Keeps a fixed list of eight import sources and the one the user picked. Setting SelectedItem
 * raises PropertyChanged itself, but only when a different instance is assigned. A double click
 * goes through OnItemDoubleClicked, which sets both SelectedItem and the DoubleClicked flag for
 * the caller to read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The choose-a-data-source dialog of the smart import. The caller picks the import by the
    /// selected item's name (SQL Server, Oracle, Access, Excel, text, XML, PDF, image); a double
    /// click selects and closes.
    /// </summary>
    [POCOViewModel]
    public class SelectDatabaseViewModel : INotifyPropertyChanged
    {
        private GenericKeyValue _selectedItem;

        public List<GenericKeyValue> Items { get; private set; }

        public GenericKeyValue SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // This compares references, so assigning the same instance again raises nothing,
                // while a different instance with an equal Key still raises a change.
                if (ReferenceEquals(_selectedItem, value))
                    return;
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// This is set only by OnItemDoubleClicked. Assigning SelectedItem directly never resets
        /// it.
        /// </summary>
        public bool DoubleClicked { get; private set; }

        public SelectDatabaseViewModel()
        {
            // Key is the identifier that Items exposes, and Value is the text shown for it.
            Items = new List<GenericKeyValue>
            {
                new GenericKeyValue { Key = "SqlServer", Value = "SQL Server" },
                new GenericKeyValue { Key = "Oracle", Value = "Oracle" },
                new GenericKeyValue { Key = "Access", Value = "Access" },
                new GenericKeyValue { Key = "Excel", Value = "Excel" },
                new GenericKeyValue { Key = "Text", Value = "Text" },
                new GenericKeyValue { Key = "XML", Value = "XML" },
                new GenericKeyValue { Key = "PDF", Value = "PDF" },
                new GenericKeyValue { Key = "Image", Value = "Image" }
            };
        }

        public void OnItemDoubleClicked(object item)
        {
            // Because of the "as" cast, anything that is not a GenericKeyValue becomes null. Such
            // a double click clears the selection and leaves DoubleClicked false.
            SelectedItem = item as GenericKeyValue;
            DoubleClicked = SelectedItem != null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
