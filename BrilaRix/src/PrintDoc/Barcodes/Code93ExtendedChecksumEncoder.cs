using System.Text;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc.Barcodes
{
    /// <summary>
    /// The two Code 93 check characters for Code 93 Full ASCII: characters outside the base set
    /// become a shift character and a letter, where the shifts ($), (%), (/) and (+) are the
    /// table's "a" to "d", and C and K are taken over that encoded form.
    /// </summary>
    public class Code93ExtendedChecksumEncoder : Code93ChecksumEncoder
    {
        public override bool IsSupported(BarcodeItem barcodeItem)
        {
            return barcodeItem != null && barcodeItem.Symbology == BarcodeSymbology.Code93Extended
                   && barcodeItem.ChecksumType == ChecksumType.TwoCode47;
        }

        public override string GetDataWithChecksum(BarcodeItem barcodeItem)
        {
            var encoded = Encode(barcodeItem.Caption);
            return barcodeItem.Caption + GetDataWithChecksum(encoded).Substring(encoded.Length);
        }

        public static string Encode(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                // The base set holds "$", "/", "+" and "%" as well, so those need no shift here.
                if (CharstTable.IndexOf(c) >= 0 && Ctrl.IndexOf(c) < 0)
                {
                    sb.Append(c);
                    continue;
                }
                var shifted = Code39ExtendedChecksumEncoder.Shift(c);
                sb.Append(Ctrl["$%/+".IndexOf(shifted[0])]).Append(shifted[1]);
            }
            return sb.ToString();
        }
    }
}
