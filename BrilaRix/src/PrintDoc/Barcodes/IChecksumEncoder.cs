/*
 * Says whether a barcode item is supported and returns its data with a checksum added.
 */
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc.Barcodes
{
    public interface IChecksumEncoder
    {
        bool IsSupported(BarcodeItem barcodeItem);
        string GetDataWithChecksum(BarcodeItem barcodeItem);
    }
}
