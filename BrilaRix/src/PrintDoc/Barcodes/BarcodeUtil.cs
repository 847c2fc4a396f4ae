/*
 * Produces barcode images for label items and stores them in the items. A single shared instance
 * holds an ordered list of generators. GetBarcode picks the first generator that accepts the item
 * and turns a generator exception into an image of the error text marked invalid. SetImage encodes
 * the result as a base64 PNG data URI through a temporary file, records validity, and derives the
 * item's size from the pixel counts when width or height is missing. RecalculateBarDimension
 * rescales the bar dimensions by how far the item's size has moved from its original size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Barcodes.Zxing;
using BrilaRix.PrintDoc.Utils;
using log4net;
using IDAutomation.NetAssembly.Pdf417;
using DataMatrix = IDAutomation.NetAssembly.DataMatrix;

namespace BrilaRix.PrintDoc.Barcodes
{
	public class BarcodeUtil
	{
		public float DefaultDpi { get; private set; }

		public static BarcodeUtil GetInstance()
		{
			return Instance;
		}

		protected TextUtils TextUtils = global::BrilaRix.PrintDoc.TextUtils.GetInstance();
		protected ImageSourceConverter ImageSourceConverter = new ImageSourceConverter();
		protected MeasureUtil MeasureUtil = global::BrilaRix.PrintDoc.MeasureUtil.GetInstance();
		protected TempFileUtil TempFileUtil = TempFileUtil.GetInstance();
		protected ImageUtil ImageUtil = ImageUtil.GetInstance();
        /// <summary>
        /// Order matters: GetGenerator takes the first generator whose IsBarcodeSupported accepts
        /// the item, so earlier entries win when more than one would match.
        /// </summary>
        protected List<IBarcodeGenerator> BarcodeGenerators = new List<IBarcodeGenerator>
                                                          {
                                                              new LinearBarcodeGenerator(),
                                                              new Pdf417Barcode(),
                                                              new DatamatrixGenerator(),
                                                              new ZxingQrCodeGenerator()
                                                          };

		protected BarcodeUtil()
		{
			DefaultDpi = 300f;
		}

		public BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi)
		{
            bool valid;
		    return GetBarcode(barcodeItem, unit, dpi, out valid);
		}

        public BitmapSource GetBarcode(BarcodeItem barcodeItem, Unit unit, float dpi, out bool valid)
        {
            // Any negative dpi, such as -1, means DefaultDpi (300); zero is passed on unchanged.
            if (dpi < 0)
                dpi = DefaultDpi;

            // Generator selection sits outside the try, so a failure to find a generator reaches
            // the caller instead of becoming an error image.
            var generator = GetGenerator(barcodeItem);

            try
            {
                return generator.GetBarcode(barcodeItem, unit, dpi, out valid);
            }
            catch (Exception ex)
            {
                // The out parameter must be assigned on this path too; callers get a readable
                // error image instead of an exception.
                valid = false;
                return ImageUtil.GenerateImage("Cannot generate barcode image due to \"" + ex.Message + "\"");
            }
        }

	    protected IBarcodeGenerator GetGenerator(BarcodeItem barcodeItem)
	    {
	        // First throws InvalidOperationException when no generator supports the item.
	        return BarcodeGenerators.First(x => x.IsBarcodeSupported(barcodeItem));
	    }
     
	    public void RecalculateBarDimension(BarcodeItem barcodeItem)
		{
			if (barcodeItem.OriginWidth == null)
				return;

			// The ratio is relative growth: OriginWidth 50 and Width 60 give (60 - 50) / 50 = 0.2,
			// so the bar width grows by 20%.
			var xScaleRatio = ((barcodeItem.Width ?? 0) - (barcodeItem.OriginWidth ?? 0)) / barcodeItem.OriginWidth;
			var yScaleRatio = ((barcodeItem.Height ?? 0) - (barcodeItem.OriginHeight ?? 0)) / barcodeItem.OriginHeight;

			barcodeItem.BarDimensions.Width += barcodeItem.BarDimensions.Width * (float)xScaleRatio.Value;
			barcodeItem.BarDimensions.Height += barcodeItem.BarDimensions.Height * (float)yScaleRatio.Value;
		}

		/// <summary>
		/// Draws the barcode into the item: its image as a PNG data URI in Src, its validity, and
		/// the image's size at dpi as the item's size when the item has none yet.
		/// </summary>
		public void SetImage(BarcodeItem barcodeItem, Unit unit, float dpi)
		{
			bool valid;
			BitmapSource image = GetBarcode(barcodeItem, unit, dpi, out valid);
			var src = new StringBuilder("data:image/png;base64,");
			EncodeImage(image, src);
			barcodeItem.Src = src.ToString();
			barcodeItem.IsNotValid = !valid;

			if (barcodeItem.Width == null || barcodeItem.Height == null)
			{
				if (dpi < 0)
					dpi = DefaultDpi;
				// The size is in inches, or in millimetres for Millimeters: 600 px at 300 dpi
				// gives 2 in, or 50.8 mm.
				float perInch = unit == Unit.Millimeters ? 25.4f : 1f;
				barcodeItem.Width = image.PixelWidth / dpi * perInch;
				barcodeItem.Height = image.PixelHeight / dpi * perInch;
			}
		}

		protected void EncodeImage(BitmapSource imageSource, StringBuilder strBuilder)
		{
		    // The PNG passes through a temporary file, which is registered with TempFileUtil and
		    // also deleted in the finally block once its bytes are read.
		    var tempFile = TempFileUtil.CreateTempFile("bar_img", ".png");
		    TempFileUtil.RegisterTempFile(tempFile);

			try
			{
				using (var fileStream = File.Create(tempFile))
				{
					var pngBitmapEncoder = new PngBitmapEncoder { Frames = { BitmapFrame.Create(imageSource) } };
					pngBitmapEncoder.Save(fileStream);
					fileStream.Flush();

					// Encode in BASE 64
					var buffer = new byte[fileStream.Length];
					// Saving leaves the stream position at the end, so it is rewound before the
					// whole file is read back.
					fileStream.Seek(0, SeekOrigin.Begin);
					fileStream.Read(buffer, 0, buffer.Length);
					strBuilder.Append(Convert.ToBase64String(buffer));
				}
			}
			finally
			{
                File.Delete(tempFile);
			}
		}
        
		/// <summary>
		/// The one shared instance returned by GetInstance; the constructor is protected.
		/// </summary>
		protected static BarcodeUtil Instance = new BarcodeUtil();
	}
}
