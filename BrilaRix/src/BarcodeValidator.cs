/*
 * Every symbology is looked up in one static dictionary whose values are two-string arrays, a
 * pattern first and its tooltip second. GetCodeMask and GetCodeToolTip read the same entry, so the
 * mask and the tooltip for a symbology come from one row. A symbology without a row falls back to
 * the any-text pattern and the "Any text" tooltip, so neither method returns null. Each pattern is
 * anchored with ^ and $ and needs at least one character, so an empty caption never matches.
 */
using System.Collections.Generic;
using BrilaRix.Model.LabelNs;

namespace BrilaRix
{
    /// <summary>
    /// What a barcode's caption may hold, per symbology: a regular expression that a valid caption
    /// matches as a whole, and a tooltip saying it in words. Check digits are optional where the
    /// generator can add them.
    /// </summary>
    public static class BarcodeValidator
    {
        /// <summary>
        /// Shared by the Code39, Code93 and HibcHibcLic rows, which also carry the same tooltip, so
        /// editing this pattern changes what all three accept.
        /// </summary>
        private const string Code39Characters = @"^[0-9A-Z\-\. \$/\+%]+$";
        /// <summary>
        /// Seven-bit ASCII, code points 0 to 127, control characters included; used by the
        /// Code128Auto, Code39Extended, Code93Extended and Ucc128 rows.
        /// </summary>
        private const string Ascii = @"^[\x00-\x7F]+$";
        /// <summary>
        /// [\s\S] matches every character, line breaks included, which a plain dot would not, so
        /// multi-line text passes; the only text rejected is the empty string.
        /// </summary>
        private const string AnyText = @"^[\s\S]+$";

        /// <summary>
        /// Index 0 is the pattern and index 1 the tooltip. Example: the EanJan13 row accepts
        /// "123456789012" (12 digits) and "1234567890128" (13) but rejects 11 or 14 digits. The
        /// initializer adds entries one by one, so a repeated symbology throws when the class is
        /// first used.
        /// </summary>
        private static readonly Dictionary<BarcodeSymbology, string[]> Rules = new Dictionary<BarcodeSymbology, string[]>
        {
            { BarcodeSymbology.Codabar, new[] { @"^[A-Da-d]?[0-9\-\$:/\.\+]+[A-Da-d]?$", "Digits 0-9 and - $ : / . +, optionally between start and stop characters A-D" } },
            { BarcodeSymbology.Code128A, new[] { @"^[\x00-\x5F]+$", "Upper-case letters, digits, punctuation and control characters (ASCII 0-95)" } },
            { BarcodeSymbology.Code128Auto, new[] { Ascii, "Any ASCII character" } },
            { BarcodeSymbology.Code128B, new[] { @"^[\x20-\x7F]+$", "Letters, digits and punctuation (ASCII 32-127)" } },
            { BarcodeSymbology.Code128C, new[] { @"^(\d\d)+$", "An even number of digits" } },
            { BarcodeSymbology.Code39, new[] { Code39Characters, "Upper-case letters, digits, space and - . $ / + %" } },
            { BarcodeSymbology.Code39Extended, new[] { Ascii, "Any ASCII character" } },
            { BarcodeSymbology.Code93, new[] { Code39Characters, "Upper-case letters, digits, space and - . $ / + %" } },
            { BarcodeSymbology.Code93Extended, new[] { Ascii, "Any ASCII character" } },
            { BarcodeSymbology.DataMatrix, new[] { AnyText, "Any text" } },
            { BarcodeSymbology.EanJan13, new[] { @"^\d{12,13}$", "12 digits, or 13 with the check digit" } },
            { BarcodeSymbology.EanJan8, new[] { @"^\d{7,8}$", "7 digits, or 8 with the check digit" } },
            { BarcodeSymbology.HibcHibcLic, new[] { Code39Characters, "Upper-case letters, digits, space and - . $ / + %" } },
            { BarcodeSymbology.Interleaved2Of5, new[] { @"^\d+$", "Digits" } },
            { BarcodeSymbology.MsiPlessey, new[] { @"^\d+$", "Digits" } },
            { BarcodeSymbology.Pdf417, new[] { AnyText, "Any text" } },
            { BarcodeSymbology.Ucc128, new[] { Ascii, "Any ASCII character" } },
            { BarcodeSymbology.UpcA, new[] { @"^\d{11,12}$", "11 digits, or 12 with the check digit" } },
            { BarcodeSymbology.UpcESystem0, new[] { @"^\d{6,8}$", "6 digits, or 7 to 8 with number system and check digit" } },
            { BarcodeSymbology.UpcESystem1, new[] { @"^\d{6,8}$", "6 digits, or 7 to 8 with number system and check digit" } },
            { BarcodeSymbology.PostNetZipPlus4, new[] { @"^(\d{5}|\d{9}|\d{11})$", "5, 9 or 11 digits" } },
            { BarcodeSymbology.QrCode, new[] { AnyText, "Any text" } }
        };

        /// <summary>
        /// Returns the pattern text, not a compiled Regex; the caller does the matching.
        /// </summary>
        public static string GetCodeMask(BarcodeSymbology symbology)
        {
            return Rules.TryGetValue(symbology, out string[] rule) ? rule[0] : AnyText;
        }

        /// <summary>
        /// The fallback wording matches the tooltip of the AnyText rows, so a symbology without a
        /// row gets a mask and a tooltip that agree.
        /// </summary>
        public static string GetCodeToolTip(BarcodeSymbology symbology)
        {
            return Rules.TryGetValue(symbology, out string[] rule) ? rule[1] : "Any text";
        }
    }
}
