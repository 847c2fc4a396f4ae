// Stand-in for the DevExpress data library's masks (DevExpress.Data.Mask, not served here): an
// editor's Mask is a regular expression that the whole text must match.
using System;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Mask
{
    public static class RegexMask
    {
        /// <summary>True when the mask is empty, or when it matches the whole text.</summary>
        public static bool IsMatch(string mask, string text)
        {
            if (string.IsNullOrEmpty(mask))
                return true;
            return Regex.IsMatch(text ?? string.Empty, "^(?:" + mask + ")$", RegexOptions.CultureInvariant);
        }
    }
}
