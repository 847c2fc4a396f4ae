/*
 * Shows a stored measure in the user's chosen units and turns typed text back into a stored float.
 * Both directions use the Format bound as the second value to find the two units.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BrilaRix.Model;
using BrilaRix.PrintDoc;

namespace BrilaRix.Converters
{
    public class UnitsToUiUnitsConverter : IMultiValueConverter
    {
        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        protected Format Format;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Too few values give the number 0.0, while a missing Format below gives the text
            // "0.0".
            if (values == null || values.Length < 2)
            {
                return 0.0;
            }

            var value = values[0] != null ? System.Convert.ToDouble(values[0]) : 0;
            // Format is captured from the first call that supplies one and reused afterwards,
            // including by ConvertBack, so later values[1] are ignored.
            if (Format == null)
            {
                Format = values[1] as Format;
            }

            if (Format == null)
            {
                return "0.0";
            }

            return MeasureUtil.ConvertMeasure(value, (Unit)Format.UIUnit.GetValueOrDefault(), Format.Unit).ToString("F3");
        }
        
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            var val = value != null ? value.ToString() : "0";
            double result = 0;
            // Unparsable text leaves result at 0. The units go to ConvertMeasure in the reverse
            // order from Convert, and the cached Format is returned as the second source value.
            double.TryParse(val, out result);
            return new object[] { (float)(Format != null ? MeasureUtil.ConvertMeasure(result, Format.Unit, (Unit)Format.UIUnit.GetValueOrDefault()) : result ), Format };
        }
    }
}
