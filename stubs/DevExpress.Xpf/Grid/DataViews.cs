// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Grid, not served here): the views a
// GridControl shows its rows through. TableView adds row validation (ValidateRow, then
// InvalidRowException) and AllowPartialGrouping; TreeListView arranges the rows as a tree of
// TreeListNode (each row's ParentFieldName value names its parent's KeyFieldName value) and
// reports cell edits through CellValueChanging / CellValueChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    /// <summary>The common base of the grid's views.</summary>
    public abstract class DataViewBase : FrameworkContentElement
    {
        /// <summary>The grid this view belongs to.</summary>
        public GridControl OwnerGrid { get; internal set; }

        /// <summary>The grid's rows changed (new items source, or items added or removed).</summary>
        internal virtual void OnRowsChanged(IEnumerable rows)
        {
        }
    }

    public class TableView : DataViewBase
    {
        public static readonly DependencyProperty AllowPartialGroupingProperty = DependencyProperty.Register(
            nameof(AllowPartialGrouping), typeof(bool), typeof(TableView),
            new PropertyMetadata(false, (d, e) => ((TableView)d).OwnerGrid?.RefreshRows()));

        public static readonly RoutedEvent ValidateRowEvent = EventManager.RegisterRoutedEvent(
            "ValidateRow", RoutingStrategy.Direct, typeof(GridRowValidationEventHandler), typeof(TableView));

        public static readonly RoutedEvent InvalidRowExceptionEvent = EventManager.RegisterRoutedEvent(
            "InvalidRowException", RoutingStrategy.Direct, typeof(InvalidRowExceptionEventHandler), typeof(TableView));

        /// <summary>When true, a group holding a single row is shown without a group header.</summary>
        public bool AllowPartialGrouping
        {
            get => (bool)GetValue(AllowPartialGroupingProperty);
            set => SetValue(AllowPartialGroupingProperty, value);
        }

        /// <summary>Raised before an edited row is committed.</summary>
        public event GridRowValidationEventHandler ValidateRow
        {
            add => AddHandler(ValidateRowEvent, value);
            remove => RemoveHandler(ValidateRowEvent, value);
        }

        /// <summary>Raised when ValidateRow found the row invalid.</summary>
        public event InvalidRowExceptionEventHandler InvalidRowException
        {
            add => AddHandler(InvalidRowExceptionEvent, value);
            remove => RemoveHandler(InvalidRowExceptionEvent, value);
        }

        /// <summary>Validates a row; returns the error text, or null when the row is valid.</summary>
        internal string Validate(object row, int rowHandle)
        {
            var args = new GridRowValidationEventArgs(ValidateRowEvent, row, rowHandle);
            RaiseEvent(args);
            return args.IsValid ? null : Convert.ToString(args.ErrorContent) ?? string.Empty;
        }

        internal ExceptionMode ReportInvalidRow(object row, int rowHandle, ref string errorText)
        {
            var args = new InvalidRowExceptionEventArgs(InvalidRowExceptionEvent, row, rowHandle, errorText);
            RaiseEvent(args);
            errorText = args.ErrorText;
            return args.ExceptionMode;
        }
    }

    public class TreeListView : DataViewBase
    {
        public static readonly DependencyProperty KeyFieldNameProperty = DependencyProperty.Register(
            nameof(KeyFieldName), typeof(string), typeof(TreeListView),
            new PropertyMetadata(null, (d, e) => ((TreeListView)d).Rebuild()));

        public static readonly DependencyProperty ParentFieldNameProperty = DependencyProperty.Register(
            nameof(ParentFieldName), typeof(string), typeof(TreeListView),
            new PropertyMetadata(null, (d, e) => ((TreeListView)d).Rebuild()));

        public static readonly RoutedEvent CellValueChangingEvent = EventManager.RegisterRoutedEvent(
            "CellValueChanging", RoutingStrategy.Direct, typeof(TreeListCellValueChangedEventHandler), typeof(TreeListView));

        public static readonly RoutedEvent CellValueChangedEvent = EventManager.RegisterRoutedEvent(
            "CellValueChanged", RoutingStrategy.Direct, typeof(TreeListCellValueChangedEventHandler), typeof(TreeListView));

        private IEnumerable _rows;

        public TreeListView()
        {
            Nodes = new TreeListNodeCollection(null);
        }

        public string KeyFieldName
        {
            get => (string)GetValue(KeyFieldNameProperty);
            set => SetValue(KeyFieldNameProperty, value);
        }

        public string ParentFieldName
        {
            get => (string)GetValue(ParentFieldNameProperty);
            set => SetValue(ParentFieldNameProperty, value);
        }

        /// <summary>The root nodes.</summary>
        public TreeListNodeCollection Nodes { get; }

        /// <summary>Raised when an edited cell is committed, before the row takes the value.</summary>
        public event TreeListCellValueChangedEventHandler CellValueChanging
        {
            add => AddHandler(CellValueChangingEvent, value);
            remove => RemoveHandler(CellValueChangingEvent, value);
        }

        /// <summary>Raised after the row has taken an edited cell's value.</summary>
        public event TreeListCellValueChangedEventHandler CellValueChanged
        {
            add => AddHandler(CellValueChangedEvent, value);
            remove => RemoveHandler(CellValueChangedEvent, value);
        }

        /// <summary>The node showing a row, or null.</summary>
        public TreeListNode GetNodeByContent(object content)
        {
            return Flatten(Nodes).FirstOrDefault(n => Equals(n.Content, content));
        }

        internal override void OnRowsChanged(IEnumerable rows)
        {
            _rows = rows;
            Rebuild();
        }

        internal void RaiseCellValue(RoutedEvent routedEvent, object row, GridColumn column, object value, object oldValue)
        {
            RaiseEvent(new TreeListCellValueChangedEventArgs(routedEvent, GetNodeByContent(row), column, value, oldValue));
        }

        private void Rebuild()
        {
            Nodes.ClearNodes();
            if (_rows == null)
                return;

            var rows = _rows.Cast<object>().ToList();
            var nodes = rows.Select(r => new TreeListNode(r)).ToList();
            if (string.IsNullOrEmpty(KeyFieldName) || string.IsNullOrEmpty(ParentFieldName))
            {
                nodes.ForEach(Nodes.AddNode);
                return;
            }

            var byKey = new Dictionary<object, TreeListNode>();
            foreach (var node in nodes)
            {
                object key = Read(node.Content, KeyFieldName);
                if (key != null && !byKey.ContainsKey(key))
                    byKey[key] = node;
            }

            foreach (var node in nodes)
            {
                object parentKey = Read(node.Content, ParentFieldName);
                if (parentKey != null && byKey.TryGetValue(parentKey, out var parent) && parent != node)
                    parent.Nodes.AddNode(node);
                else
                    Nodes.AddNode(node);
            }
        }

        private static object Read(object row, string field)
        {
            return row == null ? null : TypeDescriptor.GetProperties(row).Find(field, false)?.GetValue(row);
        }

        private static IEnumerable<TreeListNode> Flatten(IEnumerable<TreeListNode> nodes)
        {
            foreach (var node in nodes)
            {
                yield return node;
                foreach (var child in Flatten(node.Nodes))
                    yield return child;
            }
        }
    }

    /// <summary>One row of a tree list: its Content (the row object) and its child Nodes.</summary>
    public class TreeListNode
    {
        public TreeListNode(object content)
        {
            Content = content;
            Nodes = new TreeListNodeCollection(this);
        }

        public object Content { get; }
        public TreeListNodeCollection Nodes { get; }
        public TreeListNode ParentNode { get; internal set; }
        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
        public bool HasChildren => Nodes.Count > 0;
    }
}
