using System.Globalization;

namespace CADConnect.Utils
{
    public static class Util
    {
        /// <summary>
        /// Parses a number typed with either a point or a comma as the decimal separator, so
        /// "0,5" and "0.5" both give 0.5 whatever the current culture.
        /// </summary>
        public static bool TryParseFlexibleDouble(string text, out double value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            string normalized = text.Trim().Replace(',', '.');
            return double.TryParse(normalized, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
