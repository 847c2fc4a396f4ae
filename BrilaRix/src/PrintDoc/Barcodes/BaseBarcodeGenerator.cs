/*
 * Base for barcode generators: subclasses decide which items they support and build the bitmap,
 * and this class supplies shared helpers. GetBarcodeInternal first test-saves the bitmap, then
 * converts it to a WPF image source, and returns an error image with valid set to false instead of
 * throwing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Utils;
using BarcodeItem = BrilaRix.Model.LabelNs.BarcodeItem;
using Image = System.Drawing.Image;
using Unit = BrilaRix.Model.Unit;

namespace BrilaRix.PrintDoc.Barcodes
{
    public abstract class BaseBarcodeGenerator : IBarcodeGenerator
    {
        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        protected ImageUtil ImageUtil = ImageUtil.GetInstance();

        /// <summary>
        /// BarcodeUtil uses the first generator in its list whose check returns true, so
        /// overlapping support is settled by list order.
        /// </summary>
        public abstract bool IsBarcodeSupported(BarcodeItem barcodeItem);

        public abstract BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi, out bool valid);

        /// <summary>
        /// Converts bar dimensions from millimetres to the target unit and then divides by 10.
        /// </summary>
        protected Model.Size GetBarDimension(BarcodeItem barcodeItem, Unit unit)
        {
            var barDimension = barcodeItem.BarDimensions;
            return new Model.Size
            {
                Width = (float)(MeasureUtil.ConvertMeasure(barDimension.Width, Unit.Millimeters, unit) / 10),
                Height = (float)(MeasureUtil.ConvertMeasure(barDimension.Height, Unit.Millimeters, unit) / 10)
            };
        }

        protected virtual BitmapSource GetBarcodeInternal(Bitmap bmp, out bool valid)
        {
            try
            {
                // Validation runs before conversion, so a bitmap that cannot be saved never
                // reaches ConvertBitmapToSource.
                ValidateBitmap(bmp);
                var source = ImageUtil.ConvertBitmapToSource(bmp);
                valid = true;
                return source;
            }
            catch (Exception ex)
            {
                valid = false;
                return ImageUtil.GenerateImage("Cannot generate barcode due to: " + ex.Message);
            }
        }

        /// <summary>
        /// Saving to a temporary file makes invalid bitmaps throw here, so GetBarcodeInternal can
        /// return an error image instead.
        /// </summary>
        protected virtual void ValidateBitmap(Bitmap bmp)
        {
            // This temporary file is not registered with TempFileUtil, so the finally block below
            // is the only cleanup.
            var testImage = TempFileUtil.GetInstance().CreateTempFile("bacoder_image", ".png");

            try
            {
               bmp.Save(testImage);
            }
            finally
            {
              // Deletion also runs when Save throws, and the exception still reaches
              // GetBarcodeInternal.
              File.Delete(testImage);
            }
        }
    }
}
