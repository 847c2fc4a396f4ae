/*
 * Displays an enum value as the text of its Description attribute, falling back to the member name
 * when the field has no attributes at all. ConvertBack always yields an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    internal class SeriesPartTypeConverter : IValueConverter
    {
        private string GetEnumDescription(Enum enumObj)
        {
            FieldInfo fi = enumObj.GetType().GetField(enumObj.ToString());

            // Only the first attribute on the field is read, and it is taken as a
            // DescriptionAttribute.
            object[] attributes = fi.GetCustomAttributes(false);
            if (attributes.Length == 0)
                return enumObj.ToString();
            else
            {
                DescriptionAttribute attrib = attributes[0] as DescriptionAttribute;
                return attrib.Description;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (Enum)value;
            string description = null;

            // A null value skips the lookup and returns null.
            if (val != null)
            {
                description = GetEnumDescription(val);
            }

            return description;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
