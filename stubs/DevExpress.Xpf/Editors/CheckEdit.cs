// Stand-in for DevExpress.Xpf.Editors.CheckEdit (DevExpress WPF, not served here): a WPF CheckBox
// whose EditValue is its IsChecked state (true, false or null). Clicking raises EditValueChanging
// (which may cancel the click) and EditValueChanged; setting EditValue from code or a binding
// checks or unchecks the box.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// DevExpress's CheckEdit derives from its BaseEdit editor, not from the WPF CheckBox. CheckBox
    /// members such as IsChecked, IsThreeState and OnToggle have no counterpart on the real editor.
    /// </summary>
    public class CheckEdit : CheckBox
    {
        public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(
            typeof(CheckEdit),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((CheckEdit)d).OnEditValueChanged(e.OldValue, e.NewValue)));

        public static readonly RoutedEvent EditValueChangingEvent = BaseEdit.EditValueChangingEvent.AddOwner(typeof(CheckEdit));
        public static readonly RoutedEvent EditValueChangedEvent = BaseEdit.EditValueChangedEvent.AddOwner(typeof(CheckEdit));

        private bool _syncing;

        public CheckEdit()
        {
            IsChecked = false;
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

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

        protected override void OnToggle()
        {
            bool? before = IsChecked;
            bool? after = before == true ? (IsThreeState ? (bool?)null : false) : before.HasValue;
            var changing = new EditValueChangingEventArgs(EditValueChangingEvent, before, after);
            RaiseEvent(changing);
            if (!changing.IsCancel)
                base.OnToggle();
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            TakeState();
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            TakeState();
        }

        protected override void OnIndeterminate(RoutedEventArgs e)
        {
            base.OnIndeterminate(e);
            TakeState();
        }

        private void TakeState()
        {
            if (_syncing || Equals(AsState(EditValue), IsChecked))
                return;
            _syncing = true;
            try
            {
                SetCurrentValue(EditValueProperty, IsChecked);
            }
            finally
            {
                _syncing = false;
            }
        }

        private void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!_syncing)
            {
                _syncing = true;
                try { IsChecked = AsState(newValue); } finally { _syncing = false; }
            }
            RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, oldValue, newValue));
        }

        private static bool? AsState(object value)
        {
            if (value == null)
                return null;
            if (value is bool b)
                return b;
            return Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
