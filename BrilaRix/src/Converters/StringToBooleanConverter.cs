/*
 * Makes a bool toggle true exactly when a nullable bool source equals the bool parsed from the
 * parameter text. A true toggle writes the parameter's bool back, while anything else returns
 * Binding.DoNothing, so the source keeps its value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    internal class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? source = (bool?)value;
            bool target = bool.Parse((string)parameter);
            // A null source never matches.
            return source == target;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? (object)bool.Parse((string)parameter) : Binding.DoNothing;
        }
    }
}
