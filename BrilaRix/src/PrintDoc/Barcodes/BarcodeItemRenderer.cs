/*
 * Renders a barcode label item as an image. When the base renderer has no image source yet, the
 * shared barcode utility draws the barcode into the item at the context's measure unit and
 * horizontal resolution, and the image source is then initialized.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Media; 
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Barcodes.Zxing;
using BrilaRix.PrintDoc.Utils;
using IDAutomation.NetAssembly.Pdf417;
using BarcodeItem = BrilaRix.Model.LabelNs.BarcodeItem;
using DataMatrix = IDAutomation.NetAssembly.DataMatrix;
using File = System.IO.File;
using Image = System.Drawing.Image;
using LabelHeightAlign = IDAutomation.NetAssembly.Pdf417.LabelHeightAlign;

namespace BrilaRix.PrintDoc.Barcodes
{
	class BarcodeItemRenderer : ImageRenderer
	{
		protected BarcodeUtil BarcodeUtil = BarcodeUtil.GetInstance();
		protected ImageSourceConverter ImageSourceConverter = new ImageSourceConverter();

		public BarcodeItemRenderer(RenderingContext renderingContext, BrilaRix.Model.LabelNs.BarcodeItem item, Model.Style style)
			: base(renderingContext, item, style, null)
		{
			if (ImgSrc == null)
			{
				// Only Resolution.Width is passed, so the horizontal resolution serves as the dpi
				// for both the image and the item's derived width and height.
				BarcodeUtil.SetImage((BarcodeItem)Item, renderingContext.MeasureUnit , (float)renderingContext.Resolution.Width);
                InitImageSrc();
			}
		}
	}
}
