/*
 * Lays out the paragraphs of a floating text item by stacking them from top to bottom, and turns
 * style data into font settings. Both layout methods work the same way. On the first paragraph
 * they get a DPI from GetDpi and set the left offset from the left border thickness scaled by that
 * DPI. Every paragraph then gets that X, and a Y equal to the start Y plus the heights of the
 * paragraphs before it. GetDpi stores its result in the rendering context, so later calls with the
 * same context reuse it.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Gdi;
using System;
using System.Collections.Generic;

namespace BrilaRix.PrintDoc.Utils
{
    using Model;
    using Model.LabelNs;
    using PrintDoc;

    public class FixedPositionUtil
    {
        private static log4net.ILog AnotarLogger = log4net.LogManager.GetLogger("BrilaRix.PrintDoc.Utils.FixedPositionUtil");
        protected static FixedPositionUtil Instance = new FixedPositionUtil();

        public static FixedPositionUtil GetInstance()
        {
            return Instance;
        }

        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        private const string BrowserDpi = "browser_dpi";

        protected double DefaultDpi = 96;
        protected FixedPositionUtil()
        {
        }

        public void AdjustParagraph(FloatingTextItem item, RenderingContext renderingContext, Document doc)
        {
            Margins margins = item.Style != null && item.Style.Margins != null ? item.Style.Margins : new Margins();
            double nextY = 0;
            double? dpi = null;
            float x = 0;

            if (item.Content == null)
            {
                return;
            }

            foreach (Paragraph p in item.Content)
            {
                // The DPI is computed once, from the first paragraph's width. An item with empty
                // Content is left unchanged.
                if (dpi == null)
                {
                    dpi = GetDpi(p.Width.GetValueOrDefault(), renderingContext, doc);

                    if (item.Border != null && item.Border.LeftBorder != null)
                    {
                        x = (float)(item.Border.LeftBorder.Thickness * dpi);
                    }

                    // The top margin is scaled by the DPI. For example, a top margin of 0.5 at DPI
                    // 96 starts at Y 48, and paragraphs of height 20 and 30 then get Y 48 and 68.
                    nextY = (float)(margins.Top * dpi);
                }

                p.X = x;
                p.Y = (float)nextY;
                nextY += p.Height.GetValueOrDefault();
            }
        }


        public void AdjustParagraphForFloat(FloatingTextItem item, RenderingContext renderingContext, Document doc)
        {
            Margins margins = item.Style != null && item.Style.Margins != null ? item.Style.Margins : new Margins();
            double nextY = 0;
            double? dpi = null;
            float x = 0;

            if (item.Content == null)
            {
                return;
            }

            foreach (Paragraph p in item.Content)
            {
                if (dpi == null)
                {
                    dpi = GetDpi(p.Width.GetValueOrDefault(), renderingContext, doc);

                    if (item.Border != null && item.Border.LeftBorder != null)
                    {
                        x = (float)(item.Border.LeftBorder.Thickness * dpi);
                    }

                    // Unlike AdjustParagraph, the stack starts at the first paragraph's own Y (0
                    // if unset), and the top margin is not used.
                    nextY = p.Y.GetValueOrDefault();
                }

                p.X = x;
                p.Y = (float)nextY;
                nextY += p.Height.GetValueOrDefault();
            }
        }

        public double GetDpi(double paragraphWidthInPixels, RenderingContext renderingContext, Document doc)
        {
            double paragraphWidthInPoints = this.MeasureUtil.ConvertMeasure(renderingContext.ViewPort.Width, doc.Format.Unit, "px");

            object dpiObj;

            // A value already stored under this key wins, so the width passed in only matters on
            // the first call for a given rendering context.
            if (renderingContext.CustomData.TryGetValue(BrowserDpi, out dpiObj) == false)
            {
                // The paragraph width is divided by the viewport width converted to px. A
                // paragraph 1920 wide over a viewport that converts to 10 gives 192. Any result
                // below DefaultDpi is raised to 96 before it is cached.
                double dpi = paragraphWidthInPixels / paragraphWidthInPoints;

                if (dpi < DefaultDpi)
                {
                    string txt = "GetDpi: Calculated dpi {0} is less than default {1}.";
                    var parameters = new object[] { dpi, DefaultDpi };
                    AnotarLogger.WarnFormat("Method: 'Double GetDpi(Double, RenderingContext, Document)'. Line: ~155. " + txt, parameters);
                    dpi = DefaultDpi;
                }

                dpiObj = dpi;
                renderingContext.CustomData[BrowserDpi] = dpiObj;
            }

            return (double)dpiObj;
        }
    }

    public class FontInfoUtil
    {
        protected static FontInfoUtil Instance = new FontInfoUtil();

        public static FontInfoUtil GetInstance()
        {
            return Instance;
        }

        protected PenUtil PenUtil = PenUtil.GetInstance();
        public FontInfoUtil()
        {
        }


        public FontInfo ToFontInfo(Style style)
        {
            // If GetColor returns null, the color falls back to black. A missing font size becomes
            // 1.
            return new FontInfo()
            {
                FontName = style.FontFamily,
                FontColor = PenUtil.GetInstance().CreateColor(PenUtil.GetColor(style.Color) ?? System.Windows.Media.Colors.Black),
                FontSize = style.FontSize ?? 1,
                FontStyle = style.FontStyle,
                FontWeight = style.FontWeight
            };
        }
    }
}
