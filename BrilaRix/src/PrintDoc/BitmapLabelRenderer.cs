/*
 * Renders a label off-screen into a bitmap at printer resolution, then draws that bitmap as a
 * single image on the canvas given at construction. RenderToBitmap points the inherited Canvas at
 * a drawing context and lets the base renderer draw the label there under a ScaleFactor transform.
 * It then rasterizes the result, caches it as an image and draws it on MainCanvas at the label's
 * dimensions.
 */
using BrilaRix.Model;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Utils;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrilaRix.PrintDoc
{
    public class BitmapLabelRenderer : LabelRenderer
    {
        public BitmapLabelRenderer(ICanvas canvas, Document doc, double scaleFactor) : base(canvas, doc, scaleFactor)
        {
            // Kept apart because RenderToBitmap replaces the inherited Canvas with a
            // drawing-context canvas; MainCanvas still holds the target for the finished image.
            MainCanvas = canvas;
        }


        public override void RenderLabel(Label label)
        {
            RenderToBitmap(label);
        }

        protected void RenderToBitmap(Label label)
        {
            var bitmap = GetBitmap(label);
            var drawingVisual = new DrawingVisual();
            ImageSource image;
            // The using block closes the drawing context before bitmap.Render, because a
            // DrawingVisual's content is committed only when its context is closed.
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                Canvas = new DrawingContextCanvas(drawingContext);
                drawingContext.PushTransform(new MatrixTransform(ScaleFactor, 0, 0, ScaleFactor, 0, 0));
                base.RenderLabel(label);
            }
            bitmap.Render(drawingVisual);
            bitmap.Freeze();
            // The cache key is the label's RuntimeId plus "-i", or null when the label has none.
            image = ImageUtil.CreateAndCacheImageSource(bitmap, label.RuntimeId != null ? label.RuntimeId + "-i" : null);
            var dimensions = Document.Format.Dimensions;

            MainCanvas.DrawImage(image, new Rect(0, 0, dimensions.Label.Width, dimensions.Label.Height));

        }

        protected RenderTargetBitmap GetBitmap(Label label)
        {            
            var dimensions = Document.Format.Dimensions;
            // Converts the label size to inches and multiplies by printer dots per inch. For
            // example, a label 2 inches wide at 300 dpi gives 600 pixels, rounded to the nearest
            // whole pixel.
            var pageSize = new System.Windows.Size
            {
                Width = MeasureUtil.GetMeasureInInches(dimensions.Label.Width, Document.Format.Unit) * PrinterResolution.Width,
                Height = MeasureUtil.GetMeasureInInches(dimensions.Label.Height, Document.Format.Unit) *  PrinterResolution.Height
            };
            var pxWidth = (int) Math.Round(pageSize.Width);
            var pxHeight = (int) Math.Round(pageSize.Height);
            
            return new RenderTargetBitmap(pxWidth, pxHeight, PrinterResolution.Width,
                PrinterResolution.Height, PixelFormats.Default);
        }

        #region Fileds

        protected ICanvas MainCanvas;
        protected RenderTargetBitmap Bitmap;
        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        protected ImageUtil ImageUtil = ImageUtil.GetInstance();
        #endregion
    }
}
