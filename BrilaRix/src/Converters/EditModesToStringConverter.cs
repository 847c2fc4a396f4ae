/*
 * Joins a sorted set of mode names into one " / "-separated label, and shows a localized default
 * when there are none.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BrilaRix.PrintDoc.Utils;

namespace BrilaRix.Converters
{
    internal class EditModesToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bitMap = (SortedSet<string>)value;

            if (bitMap != null && !bitMap.IsEmpty())
            {
                // Each name gets a trailing " / ": {"Bold","Italic"} gives "Bold / Italic / ",
                // which TrimEnd cuts to "Bold / Italic"; a name that itself ends in '/' or a space
                // loses those characters too.
                var result = bitMap.Aggregate("", (current, state) => current + state + " / ");
                if (!string.IsNullOrEmpty(result))
                {
                    return result.TrimEnd('/', ' ');
                }
            }

            return BrilaRix.Resources.Localization.Controls.Resources.Label;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
