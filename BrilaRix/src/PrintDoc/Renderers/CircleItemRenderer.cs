/*
 * Draws a floating text item as an ellipse fitted to the item's width and height. The background
 * fill runs under a pushed ellipse of the full half-size, and the border is stroked with the top
 * border pen only.
 */
using System.Windows;
using System.Windows.Media;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.PrintDoc.Renderers
{
	public class CircleItemRenderer : FloatingTextItemRenderer
	{
		public CircleItemRenderer(Document document, RenderingContext renderingContext, FloatingTextItem item, BrilaRix.Model.Style defStyle): base(document, renderingContext, item, defStyle)
		{
		}

		protected override void FillBackground()
		{
			Rect r = new Rect(0, 0, Item.Width.GetValueOrDefault(), Item.Height.GetValueOrDefault());
			Point center = new Point(r.CenterX(), r.CenterY());

			float shiftX = Item.Border.TopBorder.Thickness/2.0f;
			double circleRadiusX = (Item.Width.GetValueOrDefault()/2.0f) - shiftX;

			float shiftY = Item.Border.TopBorder.Thickness / 2.0f;
			double circleRadiusY = (Item.Height.GetValueOrDefault()/2.0f) - shiftY;

			// The thickness shift is added back, so the pushed ellipse's radii are half the width
			// and height (width 100, thickness 4: 48 + 2 = 50). It is popped right after the base
			// fill.
			RenderingContext.Push(new EllipseGeometry(center, circleRadiusX + shiftX, circleRadiusY + shiftY));

			base.FillBackground();

			RenderingContext.Pop();
		}

		protected override void DrawBorder(Rect bounds)
		{
			var canvas = (ICanvas) RenderingContext.Canvas;

			BrilaRix.Model.LabelNs.Pen borderPen = Item.Border.TopBorder;

			IPen pen = PenUtil.CreatePen(canvas, borderPen);

			Point center = new Point(bounds.CenterX(), bounds.CenterY());

			float shiftX = borderPen.Thickness/2.0f;
			double circleRadiusX = (Item.Width.GetValueOrDefault()/2.0f) - shiftX;

			float shiftY = borderPen.Thickness / 2.0f;
			double circleRadiusY = (Item.Height.GetValueOrDefault()/2.0f) - shiftY;

			// The stroke radius is half the size minus half the thickness, so the centred stroke
			// ends at the box edge (width 100, thickness 4: radius 48, stroke 46..50). The pushed
			// inner ellipse (radius 46) is not popped in this method.
			RenderingContext.Canvas.DrawEllipse(null, pen, center, circleRadiusX, circleRadiusY);
			RenderingContext.Push(new EllipseGeometry(center, circleRadiusX - shiftX, circleRadiusY - shiftY));
		}
	}
}
