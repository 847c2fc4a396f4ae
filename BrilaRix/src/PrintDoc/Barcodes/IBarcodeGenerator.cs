/*
 * Renders a barcode item to a bitmap for a given unit and dpi and reports through an out flag
 * whether it is valid, while IsBarcodeSupported answers whether an item can be handled.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using System.Windows.Media.Imaging;

namespace BrilaRix.PrintDoc.Barcodes
{
    public interface IBarcodeGenerator
    {
        bool IsBarcodeSupported(BarcodeItem barcodeItem);

        BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi, out bool valid);
    }
}
