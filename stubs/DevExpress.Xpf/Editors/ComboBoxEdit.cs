// Stand-in for DevExpress.Xpf.Editors.ComboBoxEdit (DevExpress WPF, not served here): a WPF
// ComboBox whose EditValue is the selected item (or, with ValueMember, the selected item's value;
// with IsTextEditable, typed text that matches no item). A selection made by the user raises
// EditValueChanging (which may cancel it) and then EditValueChanged; a value set from code or a
// binding selects the matching item and raises EditValueChanged. Buttons are shown at the right.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors.Helpers;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Keeps EditValue and the selection in step through two flags. A selection made by the user
    /// goes through Post, which raises EditValueChanging; if a handler cancels, the undo action
    /// restores the earlier selection, otherwise EditValue is set while _posting is true, so
    /// OnEditValueChanged raises EditValueChanged without re-selecting. A value set from code or a
    /// binding goes through ShowValue, and _syncingSelection keeps that change from being posted
    /// back. With IsTextEditable, typed text that matches no item is posted only when the keyboard
    /// focus leaves the box. The Buttons strip is laid out to the right of the template.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(
            typeof(ComboBoxEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ComboBoxEdit)d).OnEditValueChanged(e.OldValue, e.NewValue)));

        public static readonly RoutedEvent EditValueChangingEvent = BaseEdit.EditValueChangingEvent.AddOwner(typeof(ComboBoxEdit));
        public static readonly RoutedEvent EditValueChangedEvent = BaseEdit.EditValueChangedEvent.AddOwner(typeof(ComboBoxEdit));

        public static readonly DependencyProperty IsTextEditableProperty = DependencyProperty.Register(
            nameof(IsTextEditable), typeof(bool), typeof(ComboBoxEdit),
            new PropertyMetadata(true, (d, e) => ((ComboBoxEdit)d).IsEditable = (bool)e.NewValue));

        private readonly EditorButtonsHost _buttons = new EditorButtonsHost();
        private bool _syncingSelection;
        private bool _posting;

        public ComboBoxEdit()
        {
            IsEditable = IsTextEditable;
            AddVisualChild(_buttons.Strip);
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        /// <summary>Whether text can be typed in the box (a WPF editable combo box).</summary>
        public bool IsTextEditable
        {
            get => (bool)GetValue(IsTextEditableProperty);
            set => SetValue(IsTextEditableProperty, value);
        }

        /// <summary>The item property shown for each item.</summary>
        public string DisplayMember
        {
            get => DisplayMemberPath;
            set => DisplayMemberPath = value;
        }

        /// <summary>The item property that becomes EditValue; empty means the item itself.</summary>
        public string ValueMember
        {
            get => SelectedValuePath;
            set => SelectedValuePath = value;
        }

        public ButtonInfoCollection Buttons => _buttons.Buttons;

        public event EditValueChangingEventHandler EditValueChanging
        {
            add => AddHandler(EditValueChangingEvent, value);
            remove => RemoveHandler(EditValueChangingEvent, value);
        }

        public event EditValueChangedEventHandler EditValueChanged
        {
            add => AddHandler(EditValueChangedEvent, value);
            remove => RemoveHandler(EditValueChangedEvent, value);
        }

        private object ValueOfSelection()
        {
            if (SelectedItem == null)
                return null;
            return string.IsNullOrEmpty(ValueMember) ? SelectedItem : SelectedValue;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_syncingSelection)
                return;

            if (SelectedItem == null && IsEditable && !string.IsNullOrEmpty(Text))
                return; // typed text matching no item is taken when the focus leaves
            Post(ValueOfSelection(), () => Reselect(e.RemovedItems));
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (IsEditable && SelectedItem == null && !IsKeyboardFocusWithin)
                Post(string.IsNullOrEmpty(Text) ? null : Text, () => ShowValue(EditValue));
        }

        private void Reselect(IList previous)
        {
            _syncingSelection = true;
            try
            {
                SelectedItem = previous != null && previous.Count > 0 ? previous[0] : null;
            }
            finally
            {
                _syncingSelection = false;
            }
        }

        private void Post(object value, System.Action undo)
        {
            object oldValue = EditValue;
            if (Equals(oldValue, value))
                return;

            var changing = new EditValueChangingEventArgs(EditValueChangingEvent, oldValue, value);
            RaiseEvent(changing);
            if (changing.IsCancel)
            {
                undo();
                return;
            }

            _posting = true;
            try
            {
                SetCurrentValue(EditValueProperty, value);
            }
            finally
            {
                _posting = false;
            }
        }

        private void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!_posting)
                ShowValue(newValue);
            RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, oldValue, newValue));
        }

        private void ShowValue(object value)
        {
            _syncingSelection = true;
            try
            {
                if (value == null)
                {
                    SelectedItem = null;
                }
                else if (!string.IsNullOrEmpty(ValueMember))
                {
                    SelectedValue = value;
                }
                else
                {
                    SelectedItem = Items.Contains(value) ? value : null;
                }

                if (SelectedItem == null && IsEditable)
                    Text = value == null ? null : System.Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
            }
            finally
            {
                _syncingSelection = false;
            }
        }

        // The buttons strip is an extra visual child next to the combo box's own template.
        protected override int VisualChildrenCount => base.VisualChildrenCount + 1;

        protected override Visual GetVisualChild(int index)
        {
            return index < base.VisualChildrenCount ? base.GetVisualChild(index) : _buttons.Strip;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return _buttons.CombineDesired(base.MeasureOverride(_buttons.MeasureStrip(constraint)));
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            base.ArrangeOverride(_buttons.TemplateArrangeSize(arrangeBounds));
            _buttons.ArrangeStrip(arrangeBounds);
            return arrangeBounds;
        }
    }
}
