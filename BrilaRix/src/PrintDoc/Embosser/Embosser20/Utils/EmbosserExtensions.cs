/*
 * GetEmbosserType looks up the document's printer type name by exact match and throws
 * ArgumentOutOfRangeException for any other name. MakeReadable renders control characters as
 * two-digit hex in angle brackets, for logs and reply comparisons, or strips them when asked.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Utils {
    static class EmbosserExtensions {
        public static EmbosserType GetEmbosserType(this BrilaRix.Model.Document document) {
            var typeName = document.Format.PrinterType.Name;
            EmbosserType result;
            if(_embosserTypes.TryGetValue(typeName, out result)) {
                return result;
            }
            throw new System.ArgumentOutOfRangeException("typeName", "Unknown printer type.");
        }

        private static readonly Dictionary<string, EmbosserType> _embosserTypes = new Dictionary<string, EmbosserType> {
            { "PES 197 / PES 197E", EmbosserType.PES197 },
            { "PES 400", EmbosserType.PES400 },
        };

        public static string MakeReadable(this string input, bool skipSpecial = false) {
            if (skipSpecial) {
                return Regex.Replace(input, @"\p{Cc}", "");
            }
            // Example: ACK followed by CR becomes "<06><0D>".
            return Regex.Replace(input, @"\p{Cc}", a => string.Format("<{0:X2}>", (byte)a.Value[0]));
        }
    }
}
