/*
 * Links a multi-binding to one editor value. Convert formats only the first bound value: a float
 * becomes a decimal, a PenPattern goes through BorderPenPatternConverter and an int color through
 * ColorToIntConverter. A null, unset or other value yields null. ConvertBack reverses the step
 * chosen by the type of the edited value and writes the same result into each of four slots, so
 * every bound source receives it.
 */
using System;
using System.Windows;
using System.Windows.Data;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Converters
{
    internal class RectangleBorderConverter : IMultiValueConverter
    {
        private BorderPenPatternConverter _borderPenPatternConverter = new BorderPenPatternConverter();
        private ColorToIntConverter _colorToIntConverter = new ColorToIntConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = null;
            if (values[0] != null && !DependencyProperty.UnsetValue.Equals(values[0]))
            {
                if (values[0] is float)
                {
                    result = System.Convert.ToDecimal((float)values[0]);
                } else if (values[0] is PenPattern)
                {
                    result = _borderPenPatternConverter.Convert(values[0], null, null, null);
                } else if (values[0] is int)
                {
                    result = _colorToIntConverter.Convert(values[0], null, null, null);
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The array always has four entries, and an edited value of any other type leaves all
            // four null.
            object[] result = new object[4];
            if (value is decimal) setConvertResult(result, System.Convert.ToSingle(value));
            else if (value is string) setConvertResult(result, _borderPenPatternConverter.ConvertBack(value, null, null, null));
            else if (value is System.Windows.Media.Color) setConvertResult(result, _colorToIntConverter.ConvertBack(value, null, null, null));
            return result;
        }

        private void setConvertResult(object[] result, object value)
        {
            for(int i=0; i<result.Length; i++) result[i] = value;
        }
    }
}
