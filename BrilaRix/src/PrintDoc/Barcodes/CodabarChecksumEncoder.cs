/*
 * Appends a Codabar check character to an item's caption for the Mod10 and Mod16 checksum types.
 */
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc.Barcodes
{
    public class CodabarChecksumEncoder : IChecksumEncoder
    {
        /// <summary>
        /// A character's index in this table is its value in the sum and also selects the check
        /// character.
        /// </summary>
        protected const string CodabarChars = "0123456789-$:/.+ABCD";
        protected ModChecksumEncoder ModChecksumEncoder16 = new ModChecksumEncoder(CodabarChars, 16);
        protected ModChecksumEncoder ModChecksumEncoder10 = new ModChecksumEncoder(CodabarChars, 10);

        public bool IsSupported(BarcodeItem barcodeItem)
        {
            return barcodeItem != null && (barcodeItem.Symbology == BarcodeSymbology.Codabar)
                && (barcodeItem.ChecksumType == ChecksumType.Mod16 || barcodeItem.ChecksumType == ChecksumType.Mod10);
        }

        public string GetDataWithChecksum(BarcodeItem barcodeItem)
        {
            var checkSumType = barcodeItem.ChecksumType;

            var data = barcodeItem.Caption;

            // Any type other than Mod10 uses Mod16; IsSupported accepts only these two types.
            var modEncoder = checkSumType == ChecksumType.Mod10 ? ModChecksumEncoder10 : ModChecksumEncoder16;

            // The sum covers the start and stop prefixes around the data, but only the data and
            // the check character are returned. With Mod 16 and a remainder of 5, val is 11, which
            // gives '$'; a remainder of 0 gives 16, which is folded to 0 below.
            var val = modEncoder.Mod - modEncoder.GetCheckSumAsInt(barcodeItem.StartPrefix + data + barcodeItem.StopPrefix);

            if (val == modEncoder.Mod)
                val = 0;

            var checkSum = CodabarChars[val];

            return data + checkSum;
        }
    }
}
