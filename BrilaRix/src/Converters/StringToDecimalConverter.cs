/*
 * Shows a float as en-GB text with a dot decimal separator and parses such text back into a float.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    internal class StringToDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source shows as "0"; any other value must be a boxed float, or the cast
            // throws.
            if (value == null)
                value = 0.0f;
            return ((float)value).ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null text is also treated as "0", and text that is not a number makes float.Parse
            // throw.
            value = string.IsNullOrEmpty((string)value) ? "0" : value;
            // Parses with en-GB, like Convert; an empty string becomes 0.
            return float.Parse((string)value, System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
        }
    }
}
