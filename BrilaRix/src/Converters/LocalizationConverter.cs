/*
 * Localizes display labels. A fixed set of names is first mapped to resource keys. The key is then
 * looked up in the Controls resources, and the key itself is returned when no text is found.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Data;

namespace BrilaRix.Converters
{
    internal class LocalizationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws InvalidCastException for a non-string value, and a null label
            // makes ContainsKey throw ArgumentNullException.
            var label = (string)value;
            // Matching is exact and case-sensitive: "Thermal" becomes "PTThermal", while an
            // unlisted label such as "Red" is looked up as it stands.
            if (localizationDict.ContainsKey(label))
                label = localizationDict[label];
            return GetResxValueByKey(label);
        }

        private string GetResxValueByKey(string key)
        {
            // Created on first use and kept for the converter's lifetime; GetString uses the
            // current UI culture, since the culture argument is not passed on.
            if (rm == null) 
                rm = new ResourceManager("BrilaRix.Resources.Localization.Controls.Resources", GetType().Assembly);
            var resxValue = rm.GetString(key);
            // A missing, empty or whitespace resource gives back the key, so an unknown label
            // shows as its mapped key or as its own text.
            return string.IsNullOrWhiteSpace(resxValue) ? key : resxValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        ResourceManager rm;
        IDictionary<string, string> localizationDict = new Dictionary<string, string>
        {
            {"Dot Matrix", "PTDotMatrix"},
            {"Laser/Inkjet", "PTLaserInkjet"},
            {"Thermal", "PTThermal"},
            {"Thermal (Continuous Tape)", "PTThermalContinuous"},
            {"PES 197 / PES 197E", "PTPES197"},
            {"Embosser", "PTEmbosser"},
            {"Portable Thermal", "PTPortableThermal"},
            {"Two-Sided Thermal Printer", "PTTwoSidedThermal"},
            {"Component", "MTComponent"},
            {"Non-Laminated", "MTNonLaminated"},
            {"Raised Panel", "MTRaisedPanel"},
            {"Safety", "MTSafety"},
            {"Continuous Tape", "MTContinuousTape"},
            {"Self-Laminating", "MTSelfLaminating"},
            {"Turn-Tell", "MTTurnTell"},
            {"Flag", "MTFlag"},
            {"Heat Shrink", "MTHeatShrink"},
            {"Marker Plates", "MTMarkerPlates"},
        };
    }
}
