/*
 * Renders QR Code items through the IDAutomation QR control. The item's caption is the encoded
 * data, and the module width comes from the item's bar dimension in the given unit. The control's
 * bitmap goes to the base class's GetBarcodeInternal, which returns the image and sets the valid
 * flag.
 */
using System.Drawing;
using BrilaRix.Model.LabelNs;
using BrilaRix.CommonUtils;
using IDAutomation.Windows.Forms.QRCodeBarcode;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Barcodes
{
    public class QrCodeGenerator : BaseBarcodeGenerator
    {
        #region Overrides of BaseBarcodeGenerator

        public override bool IsBarcodeSupported(BarcodeItem barcodeItem)
        {
            // A null item returns false instead of throwing.
            return barcodeItem != null && barcodeItem.Symbology == BarcodeSymbology.QrCode;
        }

        /// <summary>
        /// Unlike the Data Matrix path, the resolution and colours are set explicitly here, so dpi
        /// affects the output.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi, out bool valid)
        {
            DebugUtil.GetInstance().Assert(!string.IsNullOrEmpty(barcodeItem.Caption), "");
            // The width from GetBarDimension is assigned straight to XDimensionCM below, with no
            // further unit conversion in this method.
            var barDimensions = GetBarDimension(barcodeItem, unit);
            // Zero margins make the bitmap start at the symbol's edge.
            var qre = new QRCodeBarcode(true)
            {
                Resolution = Resolutions.CustomDPI,
                ResolutionCustomDPI = dpi,
                BackColor = Color.White,
                ForeColor = Color.Black,
                DataToEncode = barcodeItem.Caption,
                XDimensionCM = barDimensions.Width,
                TopMarginCM = 0, 
                LeftMarginCM = 0
            };
            return GetBarcodeInternal(qre.BMPPicture, out valid);
        }

        #endregion
    }
}
