using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    /// <summary>
    /// A "hidden" flag as a visibility: true hides the element (keeping its place), false shows it.
    /// </summary>
    public class BooleanHiddentToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool hidden && hidden ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility && visibility != Visibility.Visible;
        }
    }
}
