/*
 * Converts legacy integer colors: one method makes a #RRGGBB string by reversing the low three
 * bytes, the other sets the high byte to 255.
 */
namespace BrilaRix.Runtime.Legacy.Utils
{
    using System;

    public class ColorConverterUtil
    {
        public const int WhiteColor = 16777215;
        public const int BlackColor = 0;
        protected const string DefaultColor = "#000000";

        public static string ConvertLegacyColor(int? legacyColor)
        {
            if (!legacyColor.HasValue)
            {
                return DefaultColor;
            }
            // x8 gives eight lowercase hex digits and the top byte is dropped; reversing the pairs
            // turns 255 into "#ff0000".
            var colorChars = legacyColor.Value.ToString("x8").Substring(2);
            return $"#{colorChars.Substring(4, 2)}{colorChars.Substring(2, 2)}{colorChars.Substring(0, 2)}";
        }
        
        public static int NormalizeLegacyFontColor(int legacyColor)
        {
            var zippedBytes = BitConverter.GetBytes(legacyColor);
            // On a little-endian machine index 3 is the most significant byte, so 0x00123456
            // becomes 0xFF123456.
            zippedBytes[3] = Byte.MaxValue;
            return BitConverter.ToInt32(zippedBytes, 0);
        }
    }
}
