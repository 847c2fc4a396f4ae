using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    /// <summary>
    /// Whether something is set: false for null, an empty string or an empty array, true otherwise
    /// (e.g. a button enabled once a format is selected, Next once data was read).
    /// </summary>
    public class IsEmptyBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && !(value is string text && text.Length == 0) && !(value is Array array && array.Length == 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
