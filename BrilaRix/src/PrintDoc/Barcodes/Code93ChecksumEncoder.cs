/*
 * Computes the two Code 93 check characters, C and K, for an item's caption and appends them to
 * it.
 */
using BrilaRix.CommonUtils;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Utils;

namespace BrilaRix.PrintDoc.Barcodes
{
    public class Code93ChecksumEncoder: IChecksumEncoder
    {
        public virtual bool IsSupported(BarcodeItem barcodeItem)
        {
            return barcodeItem != null && barcodeItem.Symbology == BarcodeSymbology.Code93
                   && barcodeItem.ChecksumType == ChecksumType.TwoCode47;
        }

        public virtual string GetDataWithChecksum(BarcodeItem barcodeItem)
        {
            var data = barcodeItem.Caption;

            return GetDataWithChecksum(data);
        }

        protected virtual string GetDataWithChecksum(string data)
        {
            // C weights characters from the right with 1 to 20, cycling. K starts its sum at C's
            // value, as if C were the rightmost character with weight 1, then weights the data
            // from 2 with a cycle of 15. For "AB", C = (11·1 + 10·2) % 47 = 31 ('V') and K = (31 +
            // 11·2 + 10·3) % 47 = 36 ('-'), giving "ABV-".
            var c = GetCheckDigit(data, 0, 1, 20);
            var k = GetCheckDigit(data, c, 2, 15);

            return data + CharstTable[c] + CharstTable[k];
        }

        public const string Ctrl = "abcd";
        /// <summary>
        /// Positions 0 to 42 hold the printable characters, and the four lowercase letters at 43 to
        /// 46 bring the table to 47 entries, so every remainder mod 47 maps to a character.
        /// </summary>
        public const string CharstTable = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%" + Ctrl; 

        protected int GetCheckDigit(string data, int sum, int w, int maxWeight)
        {
            for (int i = data.Length - 1; i >= 0; i--)
            {
                var charIndex = CharstTable.IndexOf(data[i]);
                DebugUtil.GetInstance().Assert(charIndex >= 0, "");
                sum += charIndex * w;
                w++;

                if (w > maxWeight)
                    w = 1;
            }

            return sum % 47;
        } 
    }
}
