/*
 * A WPF value converter that shows a string sequence as one comma-separated string and splits
 * edited text back into a trimmed list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    public class ListToCommaSeparatedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable<string> list)
            {
                return string.Join(", ", list);
            }
            // Null or any value other than a string sequence is shown as an empty string.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string str)
            {
                // For example, "a, b ,c" becomes ["a","b","c"], and an item that itself contained
                // a comma comes back as two items.
                return str.Split(',').Select(x => x.Trim()).ToList();
            }
            return null;
        }
    }
}
