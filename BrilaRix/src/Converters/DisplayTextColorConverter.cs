/*
 * Turns a WPF Color into a display name by finding a matching property on the Colors class,
 * falling back to a localized text when none matches.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Media;

namespace BrilaRix.Converters
{
    internal class DisplayTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives null; any other value must be a boxed Color, or the cast throws
            // InvalidCastException.
            if (value == null)
            {
                return null;
            }

            return GetColorName((Color)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string GetColorName(Color col)
        {
            // A fully transparent colour is given white RGB, so any alpha-zero colour matches
            // Colors.Transparent (#00FFFFFF); Color is a struct, so the caller's value is
            // unchanged.
            if (col.A == 0)
            {
                col.B = 255; col.G = 255; col.R = 255;
            }

            var prop = typeof(Colors).GetProperties().FirstOrDefault(p => Color.AreClose((Color)p.GetValue(null, null), col));
            return prop != null ? prop.Name : BrilaRix.Resources.Localization.Controls.Resources.CustomColor;
        }
    }
}
