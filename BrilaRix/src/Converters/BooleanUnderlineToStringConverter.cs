using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    /// <summary>
    /// The text decoration of a style as a switch: one holding "underline" is on; back, on gives
    /// "underline" and off "none".
    /// </summary>
    public class BooleanUnderlineToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.Contains("underline") == true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool on && on ? "underline" : "none";
        }
    }
}
