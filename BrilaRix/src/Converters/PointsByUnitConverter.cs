/*
 * Shows a length stored in a Format's Unit in that format's UIUnit, converting by 25.4 millimeters
 * per inch and rounding, and converts edits back the same way. Convert saves the bound Format in a
 * field that ConvertBack reads. ConvertBack therefore works only after a Convert on the same
 * instance has seen a Format.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BrilaRix.Model;

namespace BrilaRix.Converters
{
    internal class PointsByUnitConverter : IMultiValueConverter
    {
        private static float MILLIMETERS_IN_INCH = 25.4f;
        /// <summary>
        /// Shared by both directions; when one instance serves several bindings, the most recent
        /// Convert decides.
        /// </summary>
        private Format format;

        public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            format = values[1] as Format;
            // values[0] is the number and values[1] the Format; an unset or null number gives
            // null.
            if (values[0] == null || DependencyProperty.UnsetValue.Equals(values[0]))
            {
                return null;
            }
            float val = System.Convert.ToSingle(values[0]);
            if (format != null && !format.Unit.Equals(format.UIUnit))
            {
                // When Unit isn't Millimeters, 2 becomes 2*25.4=50.8, rounded to 2 places; when it
                // is, 50.8 becomes 50.8/25.4=2, rounded to 3 places. Midpoints round away from
                // zero.
                return !format.Unit.Equals(Unit.Millimeters)
                    ? System.Convert.ToDecimal(Math.Round(val * MILLIMETERS_IN_INCH, 2, MidpointRounding.AwayFromZero))
                    : System.Convert.ToDecimal(Math.Round(val / MILLIMETERS_IN_INCH, 3, MidpointRounding.AwayFromZero));
            }

            // Units agree or there is no Format: 2 places for millimeters, otherwise 3, so 1.23456
            // shows as 1.235.
            int decimals = format != null && format.UIUnit.Equals(Unit.Millimeters) ? 2 : 3;
            return System.Convert.ToDecimal(Math.Round(val, decimals, MidpointRounding.AwayFromZero));
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            object[] objects = new object[3];
            // Returns the number, the Format and its UIUnit, in that order; with no stored format,
            // format.Unit throws NullReferenceException.
            if (!format.Unit.Equals(format.UIUnit))
            {
                // The inverse of Convert: divides by 25.4 when Unit isn't Millimeters and
                // multiplies when it is; a null value becomes 0 on this path.
                objects[0] = !format.Unit.Equals(Unit.Millimeters)
                    ? System.Convert.ToSingle(value, CultureInfo.InvariantCulture)/MILLIMETERS_IN_INCH
                    : System.Convert.ToSingle(value, CultureInfo.InvariantCulture)*MILLIMETERS_IN_INCH;
            }
            else if (value == null)
            {
                objects[0] = null;
            }
            else
            {
                float parsed;
                if (value is string)
                {
                    // Text that fails to parse leaves parsed at 0, so it is sent back as 0.
                    float.TryParse((string) value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed);
                }
                else
                {
                    // Non-string values use the current culture, whereas strings are read with the
                    // invariant culture.
                    parsed = System.Convert.ToSingle(value);
                }
                objects[0] = parsed;
            }
            objects[1] = format;
            objects[2] = format.UIUnit;
            return objects;
        }
    }
}
