// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Grid, not served here): the arguments and
// handlers of the grid's events (selection, row validation, unbound column data, tree list cells).
using System;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
    public delegate void GridRowValidationEventHandler(object sender, GridRowValidationEventArgs e);
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);
    public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);
    public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);

    /// <summary>The grid's selected row changed from OldItem to NewItem.</summary>
    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(RoutedEvent routedEvent, object oldItem, object newItem)
            : base(routedEvent)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }
        public object NewItem { get; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is SelectedItemChangedEventHandler handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    /// <summary>
    /// An edited row is about to be committed. A handler that finds it wrong sets IsValid to false
    /// and ErrorContent to the message.
    /// </summary>
    public class GridRowValidationEventArgs : RoutedEventArgs
    {
        public GridRowValidationEventArgs(RoutedEvent routedEvent, object row, int rowHandle)
            : base(routedEvent)
        {
            Row = row;
            RowHandle = rowHandle;
        }

        public object Row { get; }
        public int RowHandle { get; }
        public bool IsValid { get; set; } = true;
        public object ErrorContent { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is GridRowValidationEventHandler handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    /// <summary>What the grid does with a row that failed validation.</summary>
    public enum ExceptionMode
    {
        /// <summary>Shows the error in a message box and keeps the row in edit mode.</summary>
        DisplayError,
        /// <summary>Keeps the row in edit mode without a message.</summary>
        NoAction,
        /// <summary>Commits the row anyway.</summary>
        Ignore
    }

    /// <summary>A row failed validation; ExceptionMode chooses what happens next.</summary>
    public class InvalidRowExceptionEventArgs : RoutedEventArgs
    {
        public InvalidRowExceptionEventArgs(RoutedEvent routedEvent, object row, int rowHandle, string errorText)
            : base(routedEvent)
        {
            Row = row;
            RowHandle = rowHandle;
            ErrorText = errorText;
        }

        public object Row { get; }
        public int RowHandle { get; }
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; } = ExceptionMode.DisplayError;

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is InvalidRowExceptionEventHandler handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    /// <summary>
    /// The grid asks for the value of an unbound column (a column whose FieldName is not a property
    /// of the row): the handler sets Value. ListSourceRowIndex is the row's index in the items
    /// source.
    /// </summary>
    public class GridColumnDataEventArgs : EventArgs
    {
        public GridColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Row = row;
        }

        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Row { get; }
        public bool IsGetData => true;
        public object Value { get; set; }
    }

    /// <summary>A tree list cell's value is changing (or has changed) to Value.</summary>
    public class TreeListCellValueChangedEventArgs : RoutedEventArgs
    {
        public TreeListCellValueChangedEventArgs(RoutedEvent routedEvent, TreeListNode node, GridColumn column, object value, object oldValue)
            : base(routedEvent)
        {
            Node = node;
            Column = column;
            Value = value;
            OldValue = oldValue;
        }

        public TreeListNode Node { get; }
        public object Row => Node?.Content;
        public GridColumn Column { get; }
        public object Value { get; }
        public object OldValue { get; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is TreeListCellValueChangedEventHandler handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }
}
