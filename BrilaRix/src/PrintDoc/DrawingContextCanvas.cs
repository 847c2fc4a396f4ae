/*
 * Implements ICanvas by forwarding each call to a WPF DrawingContext. Pens and brushes are WPF
 * objects wrapped in WpfPen and WpfBrush, and the draw calls unwrap them through NativeImpl, so
 * only pens and brushes made by this canvas can be passed in. Push calls go straight onto the
 * context's stack, and each one needs a matching Pop. Dispose leaves the context open, so its
 * owner must close it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// The canvas over a WPF DrawingContext (screen preview, bitmaps). Like GraphicsCanvas it keeps
    /// a stroke inside the rectangle it outlines, and reads the font style and weight as CSS names.
    /// </summary>
    public class DrawingContextCanvas : ICanvas
    {
        private sealed class WpfPen : IPen
        {
            public WpfPen(Pen pen)
            {
                Pen = pen;
            }

            public Pen Pen { get; private set; }
            public double Thickness { get { return Pen.Thickness; } }
            public object NativeImpl { get { return Pen; } }

            /// <summary>
            /// WPF pens hold nothing to release, so there is nothing to dispose here.
            /// </summary>
            public void Dispose()
            {
            }
        }

        private sealed class WpfBrush : IBrush
        {
            public WpfBrush(Brush brush)
            {
                Brush = brush;
            }

            public Brush Brush { get; private set; }
            public object NativeImpl { get { return Brush; } }

            public void Dispose()
            {
            }
        }

        private readonly DrawingContext drawingContext;

        public DrawingContextCanvas(DrawingContext drawingContext)
        {
            this.drawingContext = drawingContext;
        }

        public object NativeImpl
        {
            get { return drawingContext; }
        }

        public void DrawLine(IPen pen, Point point0, Point point1)
        {
            drawingContext.DrawLine(ToPen(pen), point0, point1);
        }

        public void DrawRectangle(IBrush brush, IPen pen, Rect rectangle)
        {
            // A plain rectangle is a rounded one with zero radii, so it gets the same stroke
            // inset.
            DrawRoundedRectangle(brush, pen, rectangle, 0, 0);
        }

        public void DrawText(string text, FontInfo fontInfo, Point origin)
        {
            // A missing font name falls back to Arial. "italic" and "oblique" both map to Italic,
            // and any other style, including null, draws upright.
            var typeface = new Typeface(new FontFamily(fontInfo.FontName ?? "Arial"),
                "italic".Equals(fontInfo.FontStyle) || "oblique".Equals(fontInfo.FontStyle) ? FontStyles.Italic : FontStyles.Normal,
                IsBold(fontInfo.FontWeight) ? FontWeights.Bold : FontWeights.Normal,
                FontStretches.Normal);
            var brush = new SolidColorBrush(PenUtil.GetInstance().CreateColor(fontInfo.FontColor));
            // FormattedText rejects a size of zero or less, so the size is floored at 0.01.
            var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface,
                Math.Max(fontInfo.FontSize, 0.01), brush);
            drawingContext.DrawText(formattedText, origin);
        }

        public void DrawRoundedRectangle(IBrush brush, IPen pen, Rect rectangle, double radiusX, double radiusY)
        {
            var wpfPen = ToPen(pen);
            if (wpfPen != null)
            {
                // Half of the stroke lies outside the outline, so each side moves in by half the
                // thickness: a 10×4 rectangle with a 2-wide pen becomes 8×2, and its stroke ends
                // on the original edges. The cap keeps the size from going negative: a 10-wide pen
                // moves each side in by only 2, giving 6×0.
                double half = Math.Min(wpfPen.Thickness / 2, Math.Min(rectangle.Width, rectangle.Height) / 2);
                // Rect is a struct, so this changes only the local copy and not the caller's
                // rectangle.
                rectangle.Inflate(-half, -half);
            }
            drawingContext.DrawRoundedRectangle(ToBrush(brush), wpfPen, rectangle, radiusX, radiusY);
        }

        public void DrawEllipse(IBrush brush, IPen pen, Point center, double radiusX, double radiusY)
        {
            // Unlike rectangles, an ellipse gets no inset, so its stroke is centred on the
            // outline.
            drawingContext.DrawEllipse(ToBrush(brush), ToPen(pen), center, radiusX, radiusY);
        }

        public void DrawImage(ImageSource imageSource, Rect rectangle)
        {
            drawingContext.DrawImage(imageSource, rectangle);
        }

        public void PushOpacity(double opacity, BrilaRix.Model.Size size)
        {
            // The size is not used here; the opacity applies until the matching Pop.
            drawingContext.PushOpacity(opacity);
        }

        public void PushClip(Geometry clipGeometry)
        {
            drawingContext.PushClip(clipGeometry);
        }

        public void PushTransform(Transform transform)
        {
            drawingContext.PushTransform(transform);
        }

        public void Pop()
        {
            drawingContext.Pop();
        }

        /// <summary>
        /// "dotted" and "dashed" give dash patterns; any other style draws solid.
        /// </summary>
        public IPen CreatePen(Color color, double thickness, string style = null)
        {
            var pen = new Pen(new SolidColorBrush(color), thickness);
            // Matching is exact and case-sensitive, so "Dotted" or "solid" draws a solid line.
            if ("dotted".Equals(style))
                pen.DashStyle = DashStyles.Dot;
            else if ("dashed".Equals(style))
                pen.DashStyle = DashStyles.Dash;
            return new WpfPen(pen);
        }

        public IBrush CreateBrush(Color color)
        {
            return new WpfBrush(new SolidColorBrush(color));
        }

        public void Dispose()
        {
        }

        private static bool IsBold(string weight)
        {
            // These are CSS weights: "bold", "bolder" and 600 to 900 draw bold, while "normal",
            // "lighter", 100 to 500 and null draw normal.
            return "bold".Equals(weight) || "bolder".Equals(weight) || "600".Equals(weight) || "700".Equals(weight)
                   || "800".Equals(weight) || "900".Equals(weight);
        }

        private static Pen ToPen(IPen pen)
        {
            return pen == null ? null : (Pen)pen.NativeImpl;
        }

        private static Brush ToBrush(IBrush brush)
        {
            return brush == null ? null : (Brush)brush.NativeImpl;
        }
    }
}
