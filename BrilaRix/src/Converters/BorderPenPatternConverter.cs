using System;
using System.Globalization;
using System.Windows.Data;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Converters
{
    /// <summary>
    /// A border's pen pattern shown by its name, and the name read back as the pattern.
    /// </summary>
    public class BorderPenPatternConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is PenPattern ? value.ToString() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? (object)null : (PenPattern)Enum.Parse(typeof(PenPattern), value.ToString());
        }
    }
}
