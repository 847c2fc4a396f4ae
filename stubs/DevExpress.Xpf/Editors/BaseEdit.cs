// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Editors, not served here): the base of
// the text editors (TextEdit, SpinEdit). It is a WPF TextBox with an EditValue that follows the
// typed text, the EditValueChanging / EditValueChanged / EditorActivated routed events, extra
// Buttons at the right edge, and a validation state. ComboBoxEdit and CheckEdit derive from the
// WPF ComboBox and CheckBox instead and share EditValueProperty and the events through AddOwner.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors.Helpers;

namespace DevExpress.Xpf.Editors
{
    /// <summary>The error an editor is in: its text was refused, or its binding reported one.</summary>
    public class EditorValidationError
    {
        public EditorValidationError(object errorContent)
        {
            ErrorContent = errorContent;
        }

        public object ErrorContent { get; }

        public override string ToString() => Convert.ToString(ErrorContent, CultureInfo.CurrentCulture);
    }

    public class BaseEdit : TextBox
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(BaseEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BaseEdit)d).OnEditValueChanged(e.OldValue, e.NewValue)));

        public static readonly RoutedEvent EditValueChangingEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanging", RoutingStrategy.Bubble, typeof(EditValueChangingEventHandler), typeof(BaseEdit));

        public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanged", RoutingStrategy.Bubble, typeof(EditValueChangedEventHandler), typeof(BaseEdit));

        public static readonly RoutedEvent EditorActivatedEvent = EventManager.RegisterRoutedEvent(
            "EditorActivated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BaseEdit));

        private readonly EditorButtonsHost _buttons = new EditorButtonsHost();
        private bool _syncingText;
        private bool _postingFromText;
        private EditorValidationError _ownError;

        public BaseEdit()
        {
            AddVisualChild(_buttons.Strip);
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

        /// <summary>Raised when the editor takes the keyboard focus to start editing.</summary>
        public event RoutedEventHandler EditorActivated
        {
            add => AddHandler(EditorActivatedEvent, value);
            remove => RemoveHandler(EditorActivatedEvent, value);
        }

        /// <summary>Buttons shown at the editor's right edge.</summary>
        public ButtonInfoCollection Buttons => _buttons.Buttons;

        /// <summary>True while the text is refused by the editor or the binding reports an error.</summary>
        public bool HasValidationError => ValidationError != null;

        /// <summary>The current error, or null.</summary>
        public EditorValidationError ValidationError
        {
            get
            {
                if (_ownError != null)
                    return _ownError;
                var bindingError = Validation.GetErrors(this).FirstOrDefault();
                return bindingError == null ? null : new EditorValidationError(bindingError.ErrorContent);
            }
        }

        /// <summary>
        /// Turns the typed text into the value to post. Returns false (with an error text) when
        /// the text is not acceptable; the value is then not posted.
        /// </summary>
        protected virtual bool TryGetValueFromText(string text, out object value, out string error)
        {
            value = text;
            error = null;
            return true;
        }

        /// <summary>The text shown for a value.</summary>
        protected virtual string FormatValue(object value)
        {
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>Checks the current text again (for example after the mask or range changed).</summary>
        protected void RevalidateText()
        {
            if (!_syncingText)
                TakeText();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!_syncingText)
                TakeText();
        }

        private void TakeText()
        {
            if (!TryGetValueFromText(Text, out object value, out string error))
            {
                _ownError = new EditorValidationError(error);
                return;
            }

            _ownError = null;
            if (Equals(FormatValue(EditValue), Text))
                return;
            PostValue(value);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
                RaiseEvent(new RoutedEventArgs(EditorActivatedEvent, this));
        }

        /// <summary>Posts a value the user entered: EditValueChanging first, which may cancel it.</summary>
        protected void PostValue(object value)
        {
            object oldValue = EditValue;
            if (Equals(oldValue, value))
                return;

            var changing = new EditValueChangingEventArgs(EditValueChangingEvent, oldValue, value);
            RaiseEvent(changing);
            if (changing.IsCancel)
            {
                ShowText(FormatValue(oldValue));
                return;
            }

            _postingFromText = true;
            try
            {
                SetCurrentValue(EditValueProperty, value);
            }
            finally
            {
                _postingFromText = false;
            }
        }

        private void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!_postingFromText)
            {
                _ownError = null;
                ShowText(FormatValue(newValue));
            }
            RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, oldValue, newValue));
        }

        private void ShowText(string text)
        {
            if (Text == text)
                return;
            _syncingText = true;
            try
            {
                Text = text;
            }
            finally
            {
                _syncingText = false;
            }
        }

        // The buttons strip is an extra visual child next to the text box's own template.
        protected override int VisualChildrenCount => base.VisualChildrenCount + 1;

        protected override Visual GetVisualChild(int index)
        {
            int templateChildren = base.VisualChildrenCount;
            return index < templateChildren ? base.GetVisualChild(index) : _buttons.Strip;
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
