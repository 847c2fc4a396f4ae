/*
 * Chooses between a renderer that draws a label directly on the canvas and one that first
 * rasterizes it to a bitmap, and passes the printer resolution to either one. The factory is one
 * shared instance, and CreateLabelRenderer is virtual so a subclass can change the choice.
 */
using BrilaRix.Model;
using BrilaRix.PrintDoc.Gdi;
using System.Windows;

namespace BrilaRix.PrintDoc
{
    public class LabelRendererFactory
    {
        #region Methods

        public static LabelRendererFactory GetInstance()
        {
            return Instance;
        }

        protected LabelRendererFactory()
        {}

        public virtual LabelRenderer CreateLabelRenderer(ICanvas canvas, Document document, double scaleFactor, System.Windows.Size printResolution, bool renderAsBitmap)
        {
            LabelRenderer result;
            if (renderAsBitmap)
            {
                // The bitmap renderer uses PrinterResolution to size its bitmap in pixels.
                result = new BitmapLabelRenderer(canvas, document, scaleFactor)
                {
                    PrinterResolution = printResolution
                };
            }else
            {
                result = new LabelRenderer(canvas, document, scaleFactor)
                {
                    PrinterResolution = printResolution
                };
            }
            return result;
        }

        #endregion

        #region Fields

        protected static LabelRendererFactory Instance = new LabelRendererFactory();

        #endregion
    }
}
