// Stand-in for DevExpress.Xpf.Grid.GridControl (DevExpress WPF, not served here): a WPF DataGrid
// with the grid's names. Columns are GridColumns found by FieldName (columns generated from the
// items source become GridColumns too); View is the TableView or TreeListView that validates rows
// and reports cell edits (a TableView by default); GroupBy and GridColumn.GroupIndex group the rows
// (with group headers; see TableView.AllowPartialGrouping); SelectedItemChanged follows the
// selection; CustomUnboundColumnData fills unbound columns; RefreshData re-reads the rows and
// SelectItem selects a row by its position.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Built on the WPF DataGrid, which DevExpress's GridControl is not based on; the DataGrid
    /// members this class inherits and overrides belong to this stub, not to the real grid's API.
    /// </summary>
    public class GridControl : DataGrid
    {
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            nameof(View), typeof(DataViewBase), typeof(GridControl),
            new PropertyMetadata(null, (d, e) => ((GridControl)d).OnViewChanged((DataViewBase)e.OldValue, (DataViewBase)e.NewValue)));

        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedItemChanged", RoutingStrategy.Bubble, typeof(SelectedItemChangedEventHandler), typeof(GridControl));

        private readonly List<GroupDescription> _columnGroups = new List<GroupDescription>();
        private bool _syncingColumns;
        private object _lastSelected;

        public GridControl()
        {
            Columns = new GridColumnCollection(this);
            Columns.CollectionChanged += OnGridColumnsChanged;
            base.Columns.CollectionChanged += OnDataGridColumnsChanged;
            GroupStyle.Add(new GroupStyle { ContainerStyleSelector = new GroupHeaderSelector(this) });
            View = new TableView();
        }

        /// <summary>The grid's columns, found by FieldName.</summary>
        public new GridColumnCollection Columns { get; }

        public DataViewBase View
        {
            get => (DataViewBase)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public event SelectedItemChangedEventHandler SelectedItemChanged
        {
            add => AddHandler(SelectedItemChangedEvent, value);
            remove => RemoveHandler(SelectedItemChangedEvent, value);
        }

        /// <summary>Asked for the cell values of unbound columns.</summary>
        public event GridColumnDataEventHandler CustomUnboundColumnData;

        /// <summary>Re-reads the rows (sorting, grouping and unbound values).</summary>
        public void RefreshData()
        {
            CommitEdit(DataGridEditingUnit.Row, true);
            RefreshRows();
        }

        /// <summary>Re-reads the rows unless a row is being edited (a refresh is refused then).</summary>
        internal void RefreshRows()
        {
            if (Items is IEditableCollectionView editable && (editable.IsAddingNew || editable.IsEditingItem))
                return;
            Items.Refresh();
        }

        /// <summary>Selects the row at this position in the grid.</summary>
        public void SelectItem(int rowHandle)
        {
            if (rowHandle < 0 || rowHandle >= Items.Count)
                return;
            object item = Items[rowHandle];
            if (SelectionMode == DataGridSelectionMode.Single)
                SelectedItem = item;
            else if (!SelectedItems.Contains(item))
                SelectedItems.Add(item);
            ScrollIntoView(item);
        }

        /// <summary>Groups the rows by this field (after any grouping already in place).</summary>
        public void GroupBy(string fieldName)
        {
            var column = Columns[fieldName];
            if (column != null)
            {
                if (column.GroupIndex < 0)
                    column.GroupIndex = Columns.Count(c => c.GroupIndex >= 0);
                return;
            }
            if (!Items.GroupDescriptions.OfType<PropertyGroupDescription>().Any(g => g.PropertyName == fieldName))
            {
                var group = new PropertyGroupDescription(fieldName);
                _columnGroups.Add(group);
                Items.GroupDescriptions.Add(group);
            }
        }

        /// <summary>Applies the columns' GroupIndex values to the rows' grouping.</summary>
        internal void RegroupByColumns()
        {
            foreach (var group in _columnGroups)
                Items.GroupDescriptions.Remove(group);
            _columnGroups.Clear();

            foreach (var column in Columns.Where(c => c.GroupIndex >= 0 && !string.IsNullOrEmpty(c.FieldName)).OrderBy(c => c.GroupIndex))
            {
                if (Items.GroupDescriptions.OfType<PropertyGroupDescription>().Any(g => g.PropertyName == column.FieldName))
                    continue;
                var group = new PropertyGroupDescription(column.FieldName);
                _columnGroups.Add(group);
                Items.GroupDescriptions.Add(group);
            }
        }

        /// <summary>
        /// This is the only place the stub raises CustomUnboundColumnData, and always to read a
        /// value. DevExpress also raises the event with IsSetData when an unbound cell is edited.
        /// </summary>
        internal object GetUnboundValue(GridColumn column, object row)
        {
            var args = new GridColumnDataEventArgs(column, ListSourceIndexOf(row), row);
            CustomUnboundColumnData?.Invoke(this, args);
            return args.Value;
        }

        private int ListSourceIndexOf(object row)
        {
            IEnumerable source = ItemsSource;
            if (source is ICollectionView view)
                source = view.SourceCollection;
            if (source is IList list)
                return list.IndexOf(row);
            int index = 0;
            foreach (object item in source ?? Items)
            {
                if (Equals(item, row))
                    return index;
                index++;
            }
            return -1;
        }

        private void OnViewChanged(DataViewBase oldView, DataViewBase newView)
        {
            if (oldView != null)
            {
                RemoveLogicalChild(oldView);
                oldView.OwnerGrid = null;
            }
            if (newView != null)
            {
                AddLogicalChild(newView);
                newView.OwnerGrid = this;
                newView.OnRowsChanged(Items);
            }
            RefreshRows();
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>();
                var baseChildren = base.LogicalChildren;
                while (baseChildren != null && baseChildren.MoveNext())
                    children.Add(baseChildren.Current);
                if (View != null)
                    children.Add(View);
                return children.GetEnumerator();
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            View?.OnRowsChanged(Items);
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            _columnGroups.Clear();
            RegroupByColumns();
            View?.OnRowsChanged(Items);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            object selected = SelectedItem;
            if (Equals(selected, _lastSelected))
                return;
            object old = _lastSelected;
            _lastSelected = selected;
            RaiseEvent(new SelectedItemChangedEventArgs(SelectedItemChangedEvent, old, selected));
        }

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            base.OnAutoGeneratingColumn(e);
            if (e.Cancel || e.Column is GridColumn)
                return;
            e.Column = new GridColumn { FieldName = e.PropertyName, Header = e.Column.Header, IsReadOnly = e.Column.IsReadOnly };
        }

        protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
        {
            base.OnRowEditEnding(e);
            // Only a TableView validates committed rows here, so under a TreeListView a row
            // commits with no check. DevExpress's TreeListView validates its nodes through its own
            // ValidateNode and InvalidNodeException events.
            if (e.Cancel || e.EditAction != DataGridEditAction.Commit || !(View is TableView table))
                return;

            int rowHandle = e.Row.GetIndex();
            string error = table.Validate(e.Row.Item, rowHandle);
            if (error == null)
                return;

            switch (table.ReportInvalidRow(e.Row.Item, rowHandle, ref error))
            {
                case ExceptionMode.DisplayError:
                    MessageBox.Show(Window.GetWindow(this), error, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                    e.Cancel = true;
                    break;
                case ExceptionMode.NoAction:
                    e.Cancel = true;
                    break;
                case ExceptionMode.Ignore:
                    break;
            }
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            // Cell edits are reported only under a TreeListView. DevExpress's TableView raises
            // CellValueChanging and CellValueChanged as well, but this override does nothing for
            // it.
            if (e.Cancel || e.EditAction != DataGridEditAction.Commit || !(View is TreeListView tree))
                return;

            var column = e.Column as GridColumn;
            object row = e.Row.Item;
            object value = GridColumn.EditedValue(e.EditingElement);
            object oldValue = column == null || string.IsNullOrEmpty(column.FieldName) || row == null
                ? null
                : TypeDescriptor.GetProperties(row).Find(column.FieldName, false)?.GetValue(row);
            tree.RaiseCellValue(TreeListView.CellValueChangingEvent, row, column, value, oldValue);
            // The binding writes the value into the row when the edit is committed, after this.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                tree.RaiseCellValue(TreeListView.CellValueChangedEvent, row, column, value, oldValue)));
        }

        private void OnGridColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_syncingColumns)
                return;
            _syncingColumns = true;
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    foreach (var column in base.Columns.OfType<GridColumn>().ToList())
                        base.Columns.Remove(column);
                    foreach (var column in Columns)
                        base.Columns.Add(column);
                }
                else
                {
                    if (e.OldItems != null)
                        foreach (GridColumn column in e.OldItems)
                            base.Columns.Remove(column);
                    if (e.NewItems != null)
                    {
                        // Declared columns replace the generated ones.
                        AutoGenerateColumns = false;
                        int index = e.NewStartingIndex;
                        foreach (GridColumn column in e.NewItems)
                        {
                            if (index >= 0 && index <= base.Columns.Count)
                                base.Columns.Insert(index++, column);
                            else
                                base.Columns.Add(column);
                        }
                    }
                }
                RegroupByColumns();
            }
            finally
            {
                _syncingColumns = false;
            }
        }

        private void OnDataGridColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_syncingColumns)
                return;
            _syncingColumns = true;
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    Columns.Clear();
                    foreach (var column in base.Columns.OfType<GridColumn>())
                        Columns.Add(column);
                    return;
                }
                if (e.OldItems != null)
                    foreach (var column in e.OldItems.OfType<GridColumn>())
                        Columns.Remove(column);
                if (e.NewItems != null)
                    foreach (var column in e.NewItems.OfType<GridColumn>())
                        if (!Columns.Contains(column))
                            Columns.Add(column);
            }
            finally
            {
                _syncingColumns = false;
            }
        }

        /// <summary>
        /// Group headers ("value (count)") above each group; with AllowPartialGrouping a group of one
        /// row shows just the row.
        /// </summary>
        private sealed class GroupHeaderSelector : StyleSelector
        {
            private static readonly Style WithHeader = BuildStyle(true);
            private static readonly Style WithoutHeader = BuildStyle(false);
            private readonly GridControl _grid;

            public GroupHeaderSelector(GridControl grid)
            {
                _grid = grid;
            }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                bool partial = (_grid.View as TableView)?.AllowPartialGrouping == true;
                return partial && item is CollectionViewGroup group && group.ItemCount == 1 ? WithoutHeader : WithHeader;
            }

            private static Style BuildStyle(bool header)
            {
                var panel = new FrameworkElementFactory(typeof(StackPanel));
                if (header)
                {
                    var line = new FrameworkElementFactory(typeof(StackPanel));
                    line.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
                    line.SetValue(FrameworkElement.MarginProperty, new Thickness(2, 4, 2, 2));
                    var name = new FrameworkElementFactory(typeof(TextBlock));
                    name.SetBinding(TextBlock.TextProperty, new Binding("Name"));
                    name.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                    var count = new FrameworkElementFactory(typeof(TextBlock));
                    count.SetBinding(TextBlock.TextProperty, new Binding("ItemCount") { StringFormat = " ({0})" });
                    line.AppendChild(name);
                    line.AppendChild(count);
                    panel.AppendChild(line);
                }
                panel.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));

                var style = new Style(typeof(GroupItem));
                style.Setters.Add(new Setter(Control.TemplateProperty, new ControlTemplate(typeof(GroupItem)) { VisualTree = panel }));
                style.Seal();
                return style;
            }
        }
    }
}
