// Stand-in for DevExpress.Xpf.Editors.SpinEdit (DevExpress WPF, not served here): a number editor
// (WPF TextBox, see BaseEdit). Its EditValue (bound two-way by default) follows the typed text when
// the text is a number within MinValue..MaxValue; other text is flagged as a validation error and
// not posted. Value is that number; the Up and Down keys step it by Increment.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    public class SpinEdit : TextEdit
    {
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            nameof(MinValue), typeof(decimal?), typeof(SpinEdit),
            new PropertyMetadata(null, (d, e) => ((SpinEdit)d).RevalidateText()));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
            nameof(MaxValue), typeof(decimal?), typeof(SpinEdit),
            new PropertyMetadata(null, (d, e) => ((SpinEdit)d).RevalidateText()));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            nameof(Increment), typeof(decimal), typeof(SpinEdit), new PropertyMetadata(1m));

        public decimal? MinValue
        {
            get => (decimal?)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public decimal? MaxValue
        {
            get => (decimal?)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public decimal Increment
        {
            get => (decimal)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        /// <summary>The number in the editor (0 when it holds no number).</summary>
        public decimal Value
        {
            // Unlike DevExpress, where Value is backed by the dependency property
            // SpinEdit.ValueProperty, this stub makes Value a plain property that parses EditValue
            // on each read and sets EditValue on write, so it cannot be the target of a binding or
            // a style.
            get => TryParse(Convert.ToString(EditValue, CultureInfo.CurrentCulture), out decimal number) ? number : 0m;
            set => EditValue = value;
        }

        protected override bool TryGetValueFromText(string text, out object value, out string error)
        {
            if (!base.TryGetValueFromText(text, out value, out error))
                return false;
            if (string.IsNullOrWhiteSpace(text))
                return true;
            if (!TryParse(text, out decimal number))
            {
                error = "'" + text + "' is not a number.";
                return false;
            }
            if (MinValue.HasValue && number < MinValue.Value || MaxValue.HasValue && number > MaxValue.Value)
            {
                error = string.Format(CultureInfo.CurrentCulture, "The value must be between {0} and {1}.",
                    MinValue?.ToString(CultureInfo.CurrentCulture) ?? "-", MaxValue?.ToString(CultureInfo.CurrentCulture) ?? "-");
                return false;
            }
            return true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || IsReadOnly || (e.Key != Key.Up && e.Key != Key.Down))
                return;

            decimal next = Value + (e.Key == Key.Up ? Increment : -Increment);
            if (MinValue.HasValue && next < MinValue.Value)
                next = MinValue.Value;
            if (MaxValue.HasValue && next > MaxValue.Value)
                next = MaxValue.Value;
            Text = next.ToString(CultureInfo.CurrentCulture);
            CaretIndex = Text.Length;
            e.Handled = true;
        }

        private static bool TryParse(string text, out decimal number)
        {
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number);
        }
    }
}
