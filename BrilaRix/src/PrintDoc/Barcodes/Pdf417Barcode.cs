/*
 * Renders PDF417 barcode items with the IDAutomation PDF417 control at the caller's dpi, with
 * white background and black bars. It uses the bar width from GetBarDimension as the module size
 * and encodes the caption. The finished bitmap goes to the shared base conversion, which reports
 * validity. Error correction is set only when the item asks for a security level; otherwise the
 * control keeps its own default.
 */
using System.Drawing;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.CommonUtils;
using IDAutomation.Windows.Forms.PDF417Barcode;

namespace BrilaRix.PrintDoc.Barcodes
{
    public class Pdf417Barcode : BaseBarcodeGenerator
    {
        #region Overrides of BaseBarcodeGenerator

        public override bool IsBarcodeSupported(BarcodeItem barcodeItem)
        {
            return barcodeItem != null && barcodeItem.Symbology == BarcodeSymbology.Pdf417;
        }

        public override System.Windows.Media.Imaging.BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi, out bool valid)
        {
            DebugUtil.GetInstance().Assert(!string.IsNullOrEmpty(barcodeItem.Caption), "");
            var barDimensions = GetBarDimension(barcodeItem, unit);
            var pdfBarcode = new PDF417Barcode(true)
            {
                Resolution = Resolutions.CustomDPI,
                ResolutionCustomDPI = dpi,
                BackColor = Color.White,
                ForeColor = Color.Black,
                DataToEncode = barcodeItem.Caption,
                XDimensionCM = barDimensions.Width
            };
            if (barcodeItem.PdfSecurity != PdfSecurityType.None)
            {
                pdfBarcode.PDFErrorCorrectionLevel = GetErrorCorrectionLevel(barcodeItem.PdfSecurity);
            }
            return GetBarcodeInternal(pdfBarcode.BMPPicture, out valid);
        }

        #endregion

        /// <summary>
        /// Adds one to the enum's underlying number, so a security value of 2 asks for error
        /// correction level 3.
        /// </summary>
        protected int GetErrorCorrectionLevel(PdfSecurityType pdfSecurity)
        {
            return 1 + (int)pdfSecurity;
        }
    }
}
