using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    /// <summary>
    /// The font weight of a style as a switch: "bold" is on; back, on gives "bold" and off "normal".
    /// </summary>
    public class BooleanBoldToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Equals(value as string, "bold", StringComparison.OrdinalIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool on && on ? "bold" : "normal";
        }
    }
}
