/*
 * Converts colour text to a Color and back. Missing or unreadable text becomes transparent, and a
 * transparent colour becomes null text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BrilaRix.Converters
{
    internal class TransparentColorToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty((string)value))
            {
                return Colors.Transparent;
            }
            
            string strColor = (string) value;
            // Text without a leading # gets full alpha, so FF0000 becomes #FFFF0000, opaque red;
            // text with # keeps its own alpha.
            if (strColor[0] != '#')
            {
                strColor = "#FF" + strColor;
            }

            try
            {
                return ColorConverter.ConvertFromString(strColor);
            }
            catch
            {
                return Colors.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color color = (Color)value;
            if (color.A == 0x00)
                return null;
            // Color.ToString gives #AARRGGBB, and dropping three characters removes # and alpha,
            // so opaque red returns #FF0000.
            return "#" + color.ToString().Substring(3);
        }
    }
}
