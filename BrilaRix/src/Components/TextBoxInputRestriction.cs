/*
 * Restricts a TextBox to digits, commas and dashes through an attached boolean property. Setting
 * the property to true hooks two handlers. One rejects typed text before it reaches the box. The
 * other strips every other character after any text change, such as a paste. Setting it to false
 * unhooks both handlers.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrilaRix.Components
{
    public static class TextBoxInputRestriction
    {
        /// <summary>
        /// Defaults to false, and the change callback does all the hooking, so the value has an
        /// effect only on TextBox targets.
        /// </summary>
        public static readonly DependencyProperty RestrictToNumbersCommaDashProperty =
            DependencyProperty.RegisterAttached("RestrictToNumbersCommaDash", typeof(bool), typeof(TextBoxInputRestriction), new PropertyMetadata(false, OnRestrictChanged));

        public static bool GetRestrictToNumbersCommaDash(DependencyObject obj)
        {
            return (bool)obj.GetValue(RestrictToNumbersCommaDashProperty);
        }

        public static void SetRestrictToNumbersCommaDash(DependencyObject obj, bool value)
        {
            obj.SetValue(RestrictToNumbersCommaDashProperty, value);
        }

        private static void OnRestrictChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Other element types can hold the property but get no filtering.
            if (d is TextBox tb)
            {
                if ((bool)e.NewValue)
                {
                    tb.PreviewTextInput += TextBox_PreviewTextInput;
                    tb.TextChanged += TextBox_TextChanged;
                }
                else
                {
                    tb.PreviewTextInput -= TextBox_PreviewTextInput;
                    tb.TextChanged -= TextBox_TextChanged;
                }
            }
        }

        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // disallow non-numeric/comma/dash characters
            var txt = e.Text;
            foreach (var ch in txt)
            {
                // One bad character rejects the whole composition rather than trimming it, so an
                // input of "1a" arriving as one piece is blocked entirely.
                if (!char.IsDigit(ch) && ch != ',' && ch != '-')
                {
                    e.Handled = true;
                    break;
                }
            }
        }

        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null) return;
            var current = tb.Text;
            // Empty text has nothing to filter.
            if (string.IsNullOrEmpty(current)) return;

            // filter out any invalid characters that may come from paste
            var filtered = new string(current.Where(c => char.IsDigit(c) || c == ',' || c == '-').ToArray());
            // The text is rewritten only when something was removed. Setting Text raises
            // TextChanged again, and this equality check ends that second pass.
            if (filtered != current)
            {
                int selectionStart = tb.CaretIndex;
                tb.Text = filtered;
                // The caret keeps its old index, clamped to the shorter text: "12a" with the caret
                // at 3 becomes "12" with the caret at 2.
                tb.CaretIndex = System.Math.Min(selectionStart, filtered.Length);
            }
        }
    }
}
