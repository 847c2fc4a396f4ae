/*
 * Adapts one circle border property for a WPF multi-binding. The integer in the converter
 * parameter picks whether the value is a colour, a width or a pen pattern. Convert reads only the
 * first bound value and hands colour and pattern to their own single-value converters. ConvertBack
 * runs the matching reverse conversion and copies the one result into all four source slots.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    public class CircleBorderConverter : IMultiValueConverter
    {
        ColorToIntConverter colorConverter = new ColorToIntConverter();
        BorderPenPatternConverter borderPenPatternConverter = new BorderPenPatternConverter();

        public virtual object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            object value = values[0];
            object result = null;
            // The parameter must be the text 0, 1 or 2. Any other number leaves the result null,
            // and a null or non-numeric parameter throws.
            var count = int.Parse(parameter.ToString());
            switch (count)
            {
                case 0:
                    result = colorConverter.Convert(value, targetType, null, culture);
                    break;
                case 1:
                    // Width must arrive as a boxed float; en-GB writes it with a dot, so 1.5
                    // becomes "1.5".
                    result = ((float)value).ToString(CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 2:
                    result = borderPenPatternConverter.Convert(value, targetType, null, culture);
                    break;
            }
            
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            object[] result = new object[4];
            var count = int.Parse(parameter.ToString());
            switch (count)
            {
                case 0:
                    result[0] = colorConverter.ConvertBack(value, targetType[0], null, culture);
                    break;
                case 1:
                    // Width is parsed with the same en-GB culture as the text produced by
                    // Convert.
                    result[0] = float.Parse(value.ToString(), CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 2:
                    result[0] = borderPenPatternConverter.ConvertBack(value, targetType[0], null, culture);
                    break;
            }

            // The same value fills every slot whatever the length of targetType, and an unknown
            // parameter yields four nulls.
            result[1] = result[0];
            result[2] = result[0];
            result[3] = result[0];

            return result;
        }
    }
}
