/*
 * Shows a Unit as its localized short name and maps such a name back to a Unit through the values
 * dictionary, which is keyed by those names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using BrilaRix.Model;
using BrilaRix.Resources.Localization.Controls;

namespace BrilaRix.Converters
{
    public class UnitsToStringConverter : IValueConverter
    {
        /// <summary>
        /// If the two localized names were equal, building this dictionary would throw for the
        /// duplicate key.
        /// </summary>
        public Dictionary<string, Unit> values = new Dictionary<string, Unit>
        {
            {Resources.Localization.Controls.Resources.InchesShortName, Unit.Inches},
            {Resources.Localization.Controls.Resources.MillimetersShortName, Unit.Millimeters}
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-Unit value becomes default(Unit), the enum's zero value. A value
            // outside both cases gets the fixed text "in".
            switch ((value as Unit?).GetValueOrDefault())
            {
                case Unit.Inches:
                    {
                        return Resources.Localization.Controls.Resources.InchesShortName;
                    }
                case Unit.Millimeters:
                    {
                        return Resources.Localization.Controls.Resources.MillimetersShortName;
                    }
                default:
                    return "in";
            }
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value looks up the inches name, and text that is not one of the two keys
            // throws KeyNotFoundException.
            return values[value != null ? value.ToString() : Resources.Localization.Controls.Resources.InchesShortName];
        }
    }
}
