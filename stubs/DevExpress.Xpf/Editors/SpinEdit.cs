// Stand-in for DevExpress.Xpf.Editors.SpinEdit (DevExpress WPF): a WPF TextBox whose EditValue
// (bound two-way by default) follows the typed text.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class SpinEdit : TextBox
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(SpinEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((SpinEdit)d).OnEditValueChanged(e.NewValue)));

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        private void OnEditValueChanged(object value)
        {
            string text = Convert.ToString(value);
            if (Text != text)
                Text = text;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!Equals(Convert.ToString(EditValue), Text))
                EditValue = Text;
        }
    }
}
