/*
 * Checksum encoder that accepts every item and returns its caption unchanged, or the literal text
 * "null" when the item itself is null.
 */
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc.Barcodes
{
    public class NoChecksumEncoder : IChecksumEncoder
    {
        public bool IsSupported(BarcodeItem barcodeItem)
        {
            return true;
        }

        public string GetDataWithChecksum(BarcodeItem barcodeItem)
        {
            return barcodeItem == null ? "null" : barcodeItem.Caption;
        }
    }
}
