/*
 * Draws a floating line item as a straight segment from (X, Y) to (X2, Y2), using the style's
 * color, stroke width and stroke pattern. Render wraps the drawing in an opacity layer sized to
 * the context's viewport and pops it afterwards, so DrawItem only builds the pen and draws.
 */
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;
using System.Collections.Generic;
using System.Windows;

namespace BrilaRix.PrintDoc
{
    public class LineItemRenderer: FloatItemRenderer<LineItem>
    {
        public LineItemRenderer(RenderingContext renderingContext, LineItem item, Model.Style defStyle) : base(renderingContext, item, defStyle)
        {
        }

        public override void Render()
        {
            Rect bounds = RenderingContext.ViewPort;
            RenderingContext.PushOpacity(GetOpacity(), new Model.Size { Width = (float)bounds.Width, Height = (float)bounds.Height });
            DrawItem();
            RenderingContext.Pop();
        }

        protected override void DrawItem ()
        {
            var itemColor = Style.Color;
            IPen pen = RenderingContext.Canvas.CreatePen(PenUtil.GetColor(itemColor).GetValueOrDefault(), Style.StrokeWidth, Style.Stroke);
            // Missing coordinates default to 0, so a line with no end point runs to the origin.
            RenderingContext.Canvas.DrawLine(pen, new Point(Item.X.GetValueOrDefault(), Item.Y.GetValueOrDefault()), new Point(Item.X2.GetValueOrDefault(), Item.Y2.GetValueOrDefault()));
        }
    }
}
