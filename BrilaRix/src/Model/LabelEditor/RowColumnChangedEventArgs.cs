/*
 * Holds per-label placement data for the label editor. RowColumnChangedEventArgs carries a list of
 * label indexes to event handlers, and RowColumnState records one label's visibility, row, column,
 * page and index. Each RowColumnState setter raises PropertyChanged with the property's name only
 * when the new value differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BrilaRix.Model.LabelEditor
{
    public class RowColumnChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Null until a caller assigns a list; the list is held by reference, so later changes made
        /// through that same list are seen by handlers.
        /// </summary>
        public List<int> LabelIndex { get; set; }
    }

    public class RowColumnState : System.ComponentModel.INotifyPropertyChanged
    {
        #region Private fields

        private bool _IsVisible;
        private int _Row;
        private int _Column;
        private int _Page;
        private int _Index;

        #endregion Private fields

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region Public properties

        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                if (_IsVisible == value)
                    return;
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// No range checks: any int, including negative or zero, is stored as given, and the same
        /// holds for Column, Page and Index.
        /// </summary>
        public int Row
        {
            get { return _Row; }
            set
            {
                if (_Row == value)
                    return;
                _Row = value;
                OnPropertyChanged("Row");
            }
        }

        public int Column
        {
            get { return _Column; }
            set
            {
                if (_Column == value)
                    return;
                _Column = value;
                OnPropertyChanged("Column");
            }
        }

        public int Page
        {
            get { return _Page; }
            set
            {
                if (_Page == value)
                    return;
                _Page = value;
                OnPropertyChanged("Page");
            }
        }

        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index == value)
                    return;
                _Index = value;
                OnPropertyChanged("Index");
            }
        }

        #endregion Public properties

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call does not cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public RowColumnState() { }
    }
}
