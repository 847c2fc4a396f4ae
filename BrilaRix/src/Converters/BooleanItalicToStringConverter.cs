using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    /// <summary>
    /// The font style of a style as a switch: "italic" is on; back, on gives "italic" and off "normal".
    /// </summary>
    public class BooleanItalicToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Equals(value as string, "italic", StringComparison.OrdinalIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool on && on ? "italic" : "normal";
        }
    }
}
