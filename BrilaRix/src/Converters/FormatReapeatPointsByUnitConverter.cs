/*
 * For thermal and two-sided thermal printer formats, returns fixed numbers instead of converting
 * the bound value; other formats go through PointsByUnitConverter.
 */
using System;
using System.Globalization;
using BrilaRix.Model;

namespace BrilaRix.Converters
{
    internal class FormatReapeatPointsByUnitConverter : PointsByUnitConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Format format = values[1] as Format;
            if (format != null && format.PrinterType != null)
            {
                if (format.PrinterType.Name == "Thermal" || format.PrinterType.Name == "Two-Sided Thermal Printer")
                {
                    // Gives 99 unless the format's Unit is Millimeters, then 1270, as an int;
                    // returning here skips the base, so its stored format is not updated.
                    return !format.Unit.Equals(Unit.Millimeters) ? 99 : 1270;
                }
            }

            return base.Convert(values, targetType, parameter, culture);
        }
    }
}
