// Stand-in for DevExpress.Xpf.Editors.TextEdit (DevExpress WPF, not served here): a text editor
// (WPF TextBox, see BaseEdit) whose Mask, when set, is a regular expression the whole text must
// match; text that does not match is flagged as a validation error and not posted to EditValue.
using System.Windows;
using DevExpress.Data.Mask;

namespace DevExpress.Xpf.Editors
{
    public class TextEdit : BaseEdit
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            nameof(Mask), typeof(string), typeof(TextEdit),
            new PropertyMetadata(null, (d, e) => ((TextEdit)d).RevalidateText()));

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        protected override bool TryGetValueFromText(string text, out object value, out string error)
        {
            value = text;
            error = null;
            if (!string.IsNullOrEmpty(text) && !RegexMask.IsMatch(Mask, text))
            {
                error = "The text does not match the mask " + Mask + ".";
                return false;
            }
            return true;
        }
    }
}
