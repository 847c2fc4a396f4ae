// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Grid, not served here): a grid column
// (a WPF DataGrid column) that shows the row property named by FieldName, as a check box for a
// Boolean and as text otherwise. When the row has no such property the column is unbound: its
// cells show what the grid's CustomUnboundColumnData handlers give. GroupIndex (0, 1, ...) groups
// the grid by this column; -1 ungroups it.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DevExpress.Xpf.Grid
{
    public class GridColumn : DataGridBoundColumn
    {
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(
            nameof(FieldName), typeof(string), typeof(GridColumn),
            new PropertyMetadata(null, (d, e) => ((GridColumn)d).OnFieldNameChanged((string)e.NewValue)));

        public static readonly DependencyProperty GroupIndexProperty = DependencyProperty.Register(
            nameof(GroupIndex), typeof(int), typeof(GridColumn),
            new PropertyMetadata(-1, (d, e) => ((GridColumn)d).Owner?.RegroupByColumns()));

        public string FieldName
        {
            get => (string)GetValue(FieldNameProperty);
            set => SetValue(FieldNameProperty, value);
        }

        public int GroupIndex
        {
            get => (int)GetValue(GroupIndexProperty);
            set => SetValue(GroupIndexProperty, value);
        }

        internal GridControl Owner { get; set; }

        private void OnFieldNameChanged(string fieldName)
        {
            Binding = string.IsNullOrEmpty(fieldName) ? null : new Binding(fieldName);
            if (Header == null)
                Header = fieldName;
        }

        /// <summary>True when the row has the property named by FieldName.</summary>
        internal bool IsBoundFor(object row)
        {
            string field = FieldName;
            if (string.IsNullOrEmpty(field) || row == null)
                return false;
            string first = field.Split('.', '[')[0];
            return first.Length == 0 || TypeDescriptor.GetProperties(row).Find(first, false) != null;
        }

        private bool IsBooleanFor(object row)
        {
            var property = row == null || string.IsNullOrEmpty(FieldName) ? null : TypeDescriptor.GetProperties(row).Find(FieldName, false);
            return property != null && (property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?));
        }

        /// <summary>A binding of the row's FieldName property, shown (one way) or edited (two way).</summary>
        private Binding FieldBinding(bool edit)
        {
            return new Binding(FieldName) { Mode = edit ? BindingMode.TwoWay : BindingMode.OneWay };
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (!IsBoundFor(dataItem))
            {
                // Unbound values cannot be sorted by a row property.
                CanUserSort = false;
                return new TextBlock { Text = Convert.ToString(Owner?.GetUnboundValue(this, dataItem)), Margin = new Thickness(2, 0, 2, 0) };
            }

            if (IsBooleanFor(dataItem))
            {
                var box = new CheckBox { IsHitTestVisible = false, Focusable = false, HorizontalAlignment = HorizontalAlignment.Center };
                BindingOperations.SetBinding(box, ToggleButton.IsCheckedProperty, FieldBinding(false));
                return box;
            }

            var text = new TextBlock { Margin = new Thickness(2, 0, 2, 0) };
            BindingOperations.SetBinding(text, TextBlock.TextProperty, FieldBinding(false));
            return text;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // Unbound cells and read-only properties are shown, not edited.
            var property = dataItem == null || string.IsNullOrEmpty(FieldName) ? null : TypeDescriptor.GetProperties(dataItem).Find(FieldName, false);
            if (!IsBoundFor(dataItem) || property != null && property.IsReadOnly)
                return GenerateElement(cell, dataItem);

            if (IsBooleanFor(dataItem))
            {
                var box = new CheckBox { HorizontalAlignment = HorizontalAlignment.Center };
                BindingOperations.SetBinding(box, ToggleButton.IsCheckedProperty, FieldBinding(true));
                return box;
            }

            var editor = new TextBox { BorderThickness = new Thickness(0) };
            BindingOperations.SetBinding(editor, TextBox.TextProperty, FieldBinding(true));
            return editor;
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            if (editingElement is TextBox editor)
            {
                editor.Focus();
                editor.SelectAll();
                return editor.Text;
            }
            if (editingElement is CheckBox box)
            {
                box.Focus();
                bool? before = box.IsChecked;
                // A click that started the edit also toggles the box, as a plain check box would.
                if (editingEventArgs is System.Windows.Input.MouseButtonEventArgs)
                    box.IsChecked = before != true;
                return before;
            }
            return null;
        }

        /// <summary>The value the editing element now holds.</summary>
        internal static object EditedValue(FrameworkElement editingElement)
        {
            switch (editingElement)
            {
                case CheckBox box: return box.IsChecked;
                case TextBox editor: return editor.Text;
                case TextBlock text: return text.Text;
                default: return null;
            }
        }
    }
}
