/*
 * Renders a DataMatrix barcode item to a bitmap through the IDAutomation DataMatrix control,
 * encoding the item's caption with zero top and left margins. The picture is then handed to the
 * shared base conversion, which also reports validity through valid.
 */
using System;
using BrilaRix.Model.LabelNs;
using BrilaRix.CommonUtils;
using IDAutomation.Windows.Forms.DataMatrixBarcode;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Barcodes
{
    public class DatamatrixGenerator : BaseBarcodeGenerator
    {
        #region Overrides of BaseBarcodeGenerator

        public override bool IsBarcodeSupported(BarcodeItem barcodeItem)
        {
            return barcodeItem !=null && barcodeItem.Symbology == BarcodeSymbology.DataMatrix;
        }

        public override System.Windows.Media.Imaging.BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi, out bool valid)
        {
            DebugUtil.GetInstance().Assert(!String.IsNullOrEmpty(barcodeItem.Caption), "");
            var barDimension = GetBarDimension(barcodeItem, unit);
            var dataMatrixBarcode = new DataMatrixBarcode(true)
            {
                DataToEncode = barcodeItem.Caption, 
                TopMarginCM = 0, 
                LeftMarginCM = 0
            };
            // The bar width from GetBarDimension replaces the control's module size only when it
            // is larger, so the control's default acts as a minimum.
            if(barDimension.Width > dataMatrixBarcode.XDimensionCM)
            {
                dataMatrixBarcode.XDimensionCM = barDimension.Width;
            }
            return GetBarcodeInternal(dataMatrixBarcode.BMPPicture, out valid);
        }

        #endregion
    }
}
