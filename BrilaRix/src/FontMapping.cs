using System.Collections.Generic;

namespace BrilaRix
{
    /// <summary>
    /// The font sizes offered in the editor's size list: the regular sizes, and the two sizes an
    /// embosser can emboss.
    /// </summary>
    public static class FontMapping
    {
        public static List<string> GetRegularFonts()
        {
            return new List<string> { "6", "7", "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72", "144", "256" };
        }

        public static List<string> GetEmbosserFonts()
        {
            return new List<string> { "9", "13" };
        }
    }
}
