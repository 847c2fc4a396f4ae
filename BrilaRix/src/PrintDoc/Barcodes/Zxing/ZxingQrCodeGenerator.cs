/*
 * Renders QR code items with ZXing. QRCodeWriter encodes the caption as UTF-8 with no quiet-zone
 * margin into a bit matrix sized from the item's width and height. BarcodeWriter then turns that
 * matrix into an image, which the base conversion turns into a BitmapSource.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using ZXing;

namespace BrilaRix.PrintDoc.Barcodes.Zxing
{
    public class ZxingQrCodeGenerator : BaseBarcodeGenerator
    {
        #region Overrides of BaseBarcodeGenerator
        public override bool IsBarcodeSupported(BarcodeItem barcodeItem)
        {
            return barcodeItem != null && barcodeItem.Symbology == BarcodeSymbology.QrCode;
        }

        public override BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi, out bool valid)
        {
            DebugUtil.GetInstance().Assert(!string.IsNullOrEmpty(barcodeItem.Caption), "");
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.CHARACTER_SET, "UTF-8" },
                { EncodeHintType.MARGIN, 0 },
            };
            var writer = new ZXing.QrCode.QRCodeWriter();
            var barcodeWriter = new BarcodeWriter();
            // The pixel size is dpi times the size as returned by ConvertMeasure with Unit.Inches,
            // so 1.5 inches at 300 dpi gives 450; the int cast truncates fractions, and a missing
            // Width or Height counts as 0.
            int width = (int) (dpi*MeasureUtil.ConvertMeasure((double) barcodeItem.Width.GetValueOrDefault(), Unit.Inches, unit));
            int height = (int) (dpi*MeasureUtil.ConvertMeasure((double) barcodeItem.Height.GetValueOrDefault(), Unit.Inches, unit));
            var image = barcodeWriter.Write(writer.encode(barcodeItem.Caption, BarcodeFormat.QR_CODE, width, height, hints));
            return GetBarcodeInternal(image, out valid);
        }
        #endregion
    }
}
