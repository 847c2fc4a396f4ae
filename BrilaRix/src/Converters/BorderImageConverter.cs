/*
 * Renders a BorderInfo into a WPF BitmapImage for display. Convert hands the model to
 * CreateBitmap, which draws with GDI+ on a System.Drawing bitmap, then saves that bitmap as BMP
 * into a memory stream and loads it back as a BitmapImage. CreateBitmap first paints a white
 * background with light-gray dotted guides. It then draws either straight edges with optional
 * center lines, when the radius is zero or less, or a single rounded outline, when the radius is
 * positive. Each model pen becomes a GDI+ pen through createPen, whose color comes from convert
 * unpacking a packed int. A double pattern is drawn as two parallel strokes, and the positions
 * m1–m4 found for the center lines are reused to break border strokes around their gaps.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using BrilaRix.ViewModel;
using DevExpress.Mvvm;
using BrilaRix.Model.LabelNs;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Media;
using DevExpress.Xpf.Core;
using BrilaRix.PrintDoc;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Drawing;

using MeasureUnitString = System.String;
using Size = System.Drawing.Size;
using PointF = System.Drawing.PointF;
using Path = System.Windows.Shapes.Path;
using BrilaRix.Properties;

namespace BrilaRix.Converters
{
    public class BorderImageConverter : IValueConverter
    {
        /// <summary>
        /// A non-null value must be a BorderInfo, because the cast throws for any other type; a
        /// null value returns null, which leaves the bound image empty.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage result = null;
            if (value == null) return null;
            global::System.Drawing.Bitmap map = CreateBitmap((BorderInfo)value);
            if (map == null) return null;
            // The bitmap goes through an in-memory BMP because WPF cannot display a
            // System.Drawing.Bitmap directly.
            using (MemoryStream stream = new MemoryStream())
            {
                map.Save(stream, ImageFormat.Bmp);
                // Save leaves the stream at its end, so it is rewound for BitmapImage to read from
                // the first byte.
                stream.Position = 0;
                result = new BitmapImage();
                result.BeginInit();
                result.StreamSource = stream;
                // OnLoad decodes the whole image during EndInit, so the stream can be disposed
                // when the using block ends and the image stays valid.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.EndInit();
            }
            return result;
        }

        /// <summary>
        /// Отрисовка BorderInfo в Btirmap.
        /// </summary>
        /// <param name="borderInfo"></param>
        /// <returns></returns>
        private global::System.Drawing.Bitmap CreateBitmap(BorderInfo borderInfo)
        {
            // Width and Height are used directly as pixel sizes, while the corner radius is
            // converted from the border's measure in CurrentFormat to pixels at 96 DPI.
            var measureUtil = MeasureUtil.GetInstance();
            ColorToIntConverter colorConverter = new ColorToIntConverter();
            if (borderInfo == null) return null;
            global::System.Drawing.Bitmap map = new global::System.Drawing.Bitmap(1, 1);

            float width = borderInfo.Width;
            float height = borderInfo.Height;
            float radius = (float)global::System.Convert.ToDouble(measureUtil.GetMeasureInPixels(borderInfo.BorderPrototype.Radius, borderInfo.CurrentFormat, 96));
            // Clamps the radius to half of the larger side: for width 200 and height 100, a radius
            // of 150 becomes 100 and a radius of 80 is kept.
            radius = (width > height ? (radius > width / 2 ? width / 2 : radius) : (radius > height / 2 ? height / 2 : radius));
            global::System.Drawing.Graphics g = global::System.Drawing.Graphics.FromImage(map);
            // The working bitmap is rounded up and made one pixel larger than the border, so
            // strokes placed at x = width or y = height still land on it; width 100.3 gives 102
            // pixels.
            map = new global::System.Drawing.Bitmap(map, new Size(global::System.Convert.ToInt32(Math.Ceiling(width + 1)), global::System.Convert.ToInt32(Math.Ceiling(height + 1))));
            g = global::System.Drawing.Graphics.FromImage(map);
            g.Clear(global::System.Drawing.Color.White);
            g.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            float x;
            float y;
            float x1;
            float y1;
            // m4 and m3 hold the y of the first and second horizontal center strokes, m2 the x of
            // the first vertical center stroke and m1 the x of the last; each stays 0 when the
            // code that sets it does not run.
            float m1 = 0;
            float m2 = 0;
            float m3 = 0;
            float m4 = 0;
            // Sets the inset of the inner guide rectangle and the spacing of the center guides;
            // dash / 2 is integer division and gives 5.
            int dash = 10;
            // The guide pen draws thin, light-gray dotted lines that mark the edge, the inner
            // margin and the center bands.
            global::System.Drawing.Pen p1 = new global::System.Drawing.Pen(global::System.Drawing.Color.LightGray, 0.5f);
            p1.EndCap = global::System.Drawing.Drawing2D.LineCap.Square;
            p1.StartCap = global::System.Drawing.Drawing2D.LineCap.Square;
            p1.DashStyle = global::System.Drawing.Drawing2D.DashStyle.Dot;

            // The guides are an outline of the image and a rectangle inset 10 pixels on each side;
            // for a 200 by 100 border the inner one spans 10,10 to 189,89.
            g.DrawRectangle(p1, 0, 0, width - 1, height - 1);
            g.DrawRectangle(p1, dash, dash, width - dash * 2 - 1, height - dash * 2 - 1);
            if (borderInfo.ShowVCenter)
            {
                g.DrawLine(p1, width / 2 - dash / 2, 0, width / 2 - dash / 2, height);
                g.DrawLine(p1, width / 2 + dash / 2, 0, width / 2 + dash / 2, height);
            }
            if (borderInfo.ShowHCenter)
            {
                g.DrawLine(p1, 0, height / 2 - dash / 2, width, height / 2 - dash / 2);
                g.DrawLine(p1, 0, height / 2 + dash / 2, width, height / 2 + dash / 2);
            }

            //Если радиус равен 0 - print simple border.
            if (radius <= 0f)
            {
                if (borderInfo.HCenter != null)
                {
                    // m4 is set whenever HCenter exists, even at zero thickness. A double center
                    // line becomes two strokes around the middle: for height 100 and thickness 4,
                    // m4 = 50 - 2 - 1 = 47 and m3 = 47 + 4 + 2 = 53.
                    if (borderInfo.HCenter.Pattern != PenPattern.Double) m4 = height / 2;
                    else m4 = height / 2 - borderInfo.HCenter.Thickness / 2 - 1;
                    if (borderInfo.HCenter.Pattern == PenPattern.Double) m3 = m4 + borderInfo.HCenter.Thickness + 2;
                }
                if (borderInfo.VCenter != null && borderInfo.VCenter.Thickness > 0)
                {
                    if (borderInfo.VCenter.Pattern != PenPattern.Double) m1 = width / 2;
                    else m1 = width / 2 - borderInfo.VCenter.Thickness / 2 - 1;
                    // The vertical center line starts at the top border's centerline. When the top
                    // border is double, it starts at that border's inner stroke instead, thickness
                    // + 2 lower, so it does not cross the gap. The bottom end is found the same
                    // way from the bottom border.
                    if (borderInfo.BorderPrototype.TopBorder == null) y = 0;
                    else
                    {
                        y = (float)Math.Floor(borderInfo.BorderPrototype.TopBorder.Thickness / 2);
                        if (borderInfo.BorderPrototype.TopBorder.Pattern == PenPattern.Double) y += borderInfo.BorderPrototype.TopBorder.Thickness + 2;
                    }
                    x1 = m1;
                    if (borderInfo.BorderPrototype.BottomBorder == null) y1 = height;
                    else
                    {
                        y1 = height - (float)Math.Floor(borderInfo.BorderPrototype.BottomBorder.Thickness / 2);
                        if (borderInfo.BorderPrototype.BottomBorder.Pattern == PenPattern.Double)
                            y1 -= borderInfo.BorderPrototype.BottomBorder.Thickness + 2;
                    }
                    global::System.Drawing.Pen p = createPen(colorConverter, borderInfo.VCenter);
                    // When the horizontal center line is double, each vertical stroke is cut into
                    // two segments that stop at m4 and resume at m3, which leaves the gap between
                    // the horizontal strokes open.
                    if (borderInfo.HCenter == null || borderInfo.HCenter.Pattern != PenPattern.Double)
                    {
                        g.DrawLine(p, m1, y, x1, y1);
                    }
                    else
                    {
                        g.DrawLine(p, m1, y, x1, m4);
                        g.DrawLine(p, m1, m3, x1, y1);
                    }
                    // m2 keeps the first stroke's x. For a double line, m1 then moves thickness +
                    // 2 to the right for the second stroke, so m2..m1 spans the gap that later
                    // breaks the horizontal lines.
                    m2 = m1;
                    if (borderInfo.VCenter.Pattern == PenPattern.Double)
                    {
                        m1 = m1 + borderInfo.VCenter.Thickness + 2; x1 = x1 + borderInfo.VCenter.Thickness + 2;
                        if (borderInfo.HCenter == null || borderInfo.HCenter.Pattern != PenPattern.Double)
                        {
                            g.DrawLine(p, m1, y, x1, y1);
                        }
                        else
                        {
                            g.DrawLine(p, m1, y, x1, m4);
                            g.DrawLine(p, m1, m3, x1, y1);
                        }
                    }
                }
                if (borderInfo.HCenter != null && borderInfo.HCenter.Thickness > 0)
                {
                    // Both ends sit at m4, computed above. The x range runs from the left border's
                    // centerline to the right border's, moved inward to the inner stroke of a
                    // double border.
                    y = m4; y1 = m4;
                    if (borderInfo.BorderPrototype.LeftBorder == null) x = 0;
                    else
                    {
                        x = (float)Math.Floor(borderInfo.BorderPrototype.LeftBorder.Thickness / 2.0);
                        if (borderInfo.BorderPrototype.LeftBorder.Pattern == PenPattern.Double) x += borderInfo.BorderPrototype.LeftBorder.Thickness + 2;
                    }
                    x1 = width;
                    if (borderInfo.BorderPrototype.RightBorder == null) x1 = width;
                    else
                    {
                        x1 = width - (float)Math.Floor(borderInfo.BorderPrototype.RightBorder.Thickness / 2.0);
                        if (borderInfo.BorderPrototype.RightBorder.Pattern == PenPattern.Double) x1 -= borderInfo.BorderPrototype.RightBorder.Thickness + 2;
                    }
                    global::System.Drawing.Pen p = createPen(colorConverter, borderInfo.HCenter);
                    // Around a double vertical center line, the horizontal stroke is drawn in two
                    // pieces: from the left end to m2, and from m1 to the right end.
                    if (borderInfo.VCenter == null || borderInfo.VCenter.Pattern != PenPattern.Double)
                    {
                        g.DrawLine(p, x, y, x1, y1);
                    }
                    else
                    {
                        g.DrawLine(p, x, y, m2, y1);
                        g.DrawLine(p, m1, y, x1, y1);
                    }
                    if (borderInfo.HCenter.Pattern == PenPattern.Double)
                    {
                        if (borderInfo.VCenter == null || borderInfo.VCenter.Pattern != PenPattern.Double)
                        {
                            // The second stroke's end y, y1 + thickness + 2, equals m3, so it runs
                            // parallel to the first stroke and below it.
                            g.DrawLine(p, x, m3, x1, y1 + borderInfo.HCenter.Thickness + 2);
                        }
                        else
                        {
                            g.DrawLine(p, x, m3, m2, y1 + borderInfo.HCenter.Thickness + 2);
                            g.DrawLine(p, m1, m3, x1, y1 + borderInfo.HCenter.Thickness + 2);
                        }
                    }
                }
                // In this branch the radius is at most 0, so with radius 0 the top edge spans the
                // full width. y = floor(thickness / 2) keeps the centered stroke on the bitmap;
                // thickness 3 gives y = 1.
                if (borderInfo.BorderPrototype.TopBorder != null && borderInfo.BorderPrototype.TopBorder.Thickness > 0)
                {
                    x = radius; y = (float)Math.Floor(borderInfo.BorderPrototype.TopBorder.Thickness / 2.0);
                    x1 = width - radius; y1 = (float)Math.Floor(borderInfo.BorderPrototype.TopBorder.Thickness / 2.0);
                    global::System.Drawing.Pen p = createPen(colorConverter, borderInfo.BorderPrototype.TopBorder);
                    g.DrawLine(p, x, y, x1, y1);
                    // The inner stroke of a double top edge sits thickness + 2 lower. It is
                    // shortened at each end by 1.5 × thickness + 2 of a double side border, which
                    // brings it to about that side's inner stroke: a left thickness of 2 gives an
                    // offset of 5, the same x as the left inner stroke, floor(2/2) + 2 + 2.
                    if (borderInfo.BorderPrototype.TopBorder.Pattern == PenPattern.Double)
                    {
                        float ofx1 = 0;
                        if (borderInfo.BorderPrototype.LeftBorder != null && borderInfo.BorderPrototype.LeftBorder.Pattern == PenPattern.Double)
                            ofx1 += borderInfo.BorderPrototype.LeftBorder.Thickness * 1.5f + 2;
                        float ofx2 = 0;
                        if (borderInfo.BorderPrototype.RightBorder != null && borderInfo.BorderPrototype.RightBorder.Pattern == PenPattern.Double)
                            ofx2 += borderInfo.BorderPrototype.RightBorder.Thickness * 1.5f + 2;
                        // A double vertical center line breaks the inner top stroke between m2 and
                        // m1.
                        if (borderInfo.VCenter == null || borderInfo.VCenter.Pattern != PenPattern.Double)
                        {
                            g.DrawLine(p, x + ofx1, y + borderInfo.BorderPrototype.TopBorder.Thickness + 2,
                                x1 - ofx2, y1 + borderInfo.BorderPrototype.TopBorder.Thickness + 2);
                        }
                        else
                        {
                            g.DrawLine(p, x + ofx1, y + borderInfo.BorderPrototype.TopBorder.Thickness + 2,
                                m2, y1 + borderInfo.BorderPrototype.TopBorder.Thickness + 2);
                            g.DrawLine(p, m1, y + borderInfo.BorderPrototype.TopBorder.Thickness + 2,
                                x1 - ofx2, y1 + borderInfo.BorderPrototype.TopBorder.Thickness + 2);
                        }
                    }
                    p.Dispose();
                }
                if (borderInfo.BorderPrototype.RightBorder != null && borderInfo.BorderPrototype.RightBorder.Thickness > 0)
                {
                    // The right edge sits at width - floor(thickness / 2) and runs from y = radius
                    // to height - radius; its inner double stroke is thickness + 2 further left.
                    x = width - (float)Math.Floor(borderInfo.BorderPrototype.RightBorder.Thickness / 2.0); y = radius;
                    x1 = width - (float)Math.Floor(borderInfo.BorderPrototype.RightBorder.Thickness / 2.0); y1 = height - radius;
                    global::System.Drawing.Pen p = createPen(colorConverter, borderInfo.BorderPrototype.RightBorder);
                    g.DrawLine(p, x, y, x1, y1);
                    if (borderInfo.BorderPrototype.RightBorder.Pattern == PenPattern.Double)
                    {
                        // The inner right stroke is shortened by the same 1.5 × thickness + 2
                        // rule, using the top and bottom borders. Traversing downward, it is split
                        // to stop at m4 and resume at m3 when the horizontal center line is
                        // double.
                        float ofy1 = 0;
                        if (borderInfo.BorderPrototype.TopBorder != null && borderInfo.BorderPrototype.TopBorder.Pattern == PenPattern.Double)
                            ofy1 += borderInfo.BorderPrototype.TopBorder.Thickness * 1.5f + 2;
                        float ofy2 = 0;
                        if (borderInfo.BorderPrototype.BottomBorder != null && borderInfo.BorderPrototype.BottomBorder.Pattern == PenPattern.Double)
                            ofy2 += borderInfo.BorderPrototype.BottomBorder.Thickness * 1.5f + 2;
                        if (borderInfo.HCenter == null || borderInfo.HCenter.Pattern != PenPattern.Double)
                        {
                            g.DrawLine(p, x - borderInfo.BorderPrototype.RightBorder.Thickness - 2, y + ofy1,
                                x1 - borderInfo.BorderPrototype.RightBorder.Thickness - 2, y1 - ofy2);
                        }
                        else
                        {
                            g.DrawLine(p, x - borderInfo.BorderPrototype.RightBorder.Thickness - 2, y + ofy1,
                                x1 - borderInfo.BorderPrototype.RightBorder.Thickness - 2, m4);
                            g.DrawLine(p, x - borderInfo.BorderPrototype.RightBorder.Thickness - 2, m3,
                                x1 - borderInfo.BorderPrototype.RightBorder.Thickness - 2, y1 - ofy2);
                        }
                    }
                    p.Dispose();
                }
                if (borderInfo.BorderPrototype.BottomBorder != null && borderInfo.BorderPrototype.BottomBorder.Thickness > 0)
                {
                    // The bottom edge is drawn from right to left at height - floor(thickness /
                    // 2); its inner double stroke is thickness + 2 higher.
                    x = width - radius; y = height - (float)Math.Floor(borderInfo.BorderPrototype.BottomBorder.Thickness / 2.0);
                    x1 = radius; y1 = height - (float)Math.Floor(borderInfo.BorderPrototype.BottomBorder.Thickness / 2.0);
                    global::System.Drawing.Pen p = createPen(colorConverter, borderInfo.BorderPrototype.BottomBorder);
                    g.DrawLine(p, x, y, x1, y1);
                    if (borderInfo.BorderPrototype.BottomBorder.Pattern == PenPattern.Double)
                    {
                        float ofx1 = 0;
                        if (borderInfo.BorderPrototype.LeftBorder != null && borderInfo.BorderPrototype.LeftBorder.Pattern == PenPattern.Double)
                            ofx1 += borderInfo.BorderPrototype.LeftBorder.Thickness * 1.5f + 2;
                        float ofx2 = 0;
                        if (borderInfo.BorderPrototype.RightBorder != null && borderInfo.BorderPrototype.RightBorder.Pattern == PenPattern.Double)
                            ofx2 += borderInfo.BorderPrototype.RightBorder.Thickness * 1.5f + 2;
                        // Traversing leftward, the inner bottom stroke stops at m1, the right
                        // vertical center stroke, and resumes at m2, the left one.
                        if (borderInfo.VCenter == null || borderInfo.VCenter.Pattern != PenPattern.Double)
                        {
                            g.DrawLine(p, x - ofx2, y - borderInfo.BorderPrototype.BottomBorder.Thickness - 2,
                                x1 + ofx1, y1 - borderInfo.BorderPrototype.BottomBorder.Thickness - 2);
                        }
                        else
                        {
                            g.DrawLine(p, x - ofx2, y - borderInfo.BorderPrototype.BottomBorder.Thickness - 2,
                                m1, y1 - borderInfo.BorderPrototype.BottomBorder.Thickness - 2);
                            g.DrawLine(p, m2, y - borderInfo.BorderPrototype.BottomBorder.Thickness - 2,
                                x1 + ofx1, y1 - borderInfo.BorderPrototype.BottomBorder.Thickness - 2);
                        }
                    }
                    p.Dispose();
                }
                if (borderInfo.BorderPrototype.LeftBorder != null && borderInfo.BorderPrototype.LeftBorder.Thickness > 0)
                {
                    // The left edge is drawn from bottom to top at x = floor(thickness / 2); its
                    // inner double stroke is thickness + 2 to the right.
                    x = (float)Math.Floor(borderInfo.BorderPrototype.LeftBorder.Thickness / 2.0); y = height - radius;
                    x1 = (float)Math.Floor(borderInfo.BorderPrototype.LeftBorder.Thickness / 2.0); y1 = radius;
                    global::System.Drawing.Pen p = createPen(colorConverter, borderInfo.BorderPrototype.LeftBorder);
                    g.DrawLine(p, x, y, x1, y1);
                    if (borderInfo.BorderPrototype.LeftBorder.Pattern == PenPattern.Double)
                    {
                        float ofy1 = 0;
                        if (borderInfo.BorderPrototype.TopBorder != null && borderInfo.BorderPrototype.TopBorder.Pattern == PenPattern.Double)
                            ofy1 += borderInfo.BorderPrototype.TopBorder.Thickness * 1.5f + 2;
                        float ofy2 = 0;
                        if (borderInfo.BorderPrototype.BottomBorder != null && borderInfo.BorderPrototype.BottomBorder.Pattern == PenPattern.Double)
                            ofy2 += borderInfo.BorderPrototype.BottomBorder.Thickness * 1.5f + 2;
                        // Traversing upward, the inner left stroke stops at m3, the lower
                        // horizontal center stroke, and resumes at m4.
                        if (borderInfo.HCenter == null || borderInfo.HCenter.Pattern != PenPattern.Double)
                        {
                            g.DrawLine(p, x + borderInfo.BorderPrototype.LeftBorder.Thickness + 2, y - ofy2,
                                x1 + borderInfo.BorderPrototype.LeftBorder.Thickness + 2, y1 + ofy1);
                        }
                        else
                        {
                            g.DrawLine(p, x + borderInfo.BorderPrototype.LeftBorder.Thickness + 2, y - ofy2,
                                x1 + borderInfo.BorderPrototype.LeftBorder.Thickness + 2, m3);
                            g.DrawLine(p, x + borderInfo.BorderPrototype.LeftBorder.Thickness + 2, m4,
                                x1 + borderInfo.BorderPrototype.LeftBorder.Thickness + 2, y1 + ofy1);
                        }
                    }
                    p.Dispose();
                }
            }
            else
            {
                //print rounded border.
                if (borderInfo.BorderPrototype.TopBorder != null && borderInfo.BorderPrototype.TopBorder.Thickness > 0)
                {
                    //draw outer rounded border.
                    x = (float)Math.Floor(borderInfo.BorderPrototype.TopBorder.Thickness / 2.0);
                    // Rounded mode uses only TopBorder's pen and thickness for the whole outline,
                    // and it draws neither the other edges nor the center lines. The outline is
                    // inset by floor(thickness / 2) on every side.
                    y = (float)Math.Floor(borderInfo.BorderPrototype.TopBorder.Thickness / 2.0);
                    // Any exception thrown while building or drawing the paths is caught and
                    // dropped, so the method still returns the bitmap with the guides and whatever
                    // was drawn before the failure.
                    try
                    {
                        global::System.Drawing.Drawing2D.GraphicsPath path = new global::System.Drawing.Drawing2D.GraphicsPath();
                        // Each arc is a quarter circle in a square of side 2 × radius, one per
                        // corner, going clockwise from the top-left. Consecutive arcs in the
                        // figure are joined by straight lines, and CloseAllFigures adds the
                        // closing left edge.
                        path.AddArc(x, y, radius * 2, radius * 2, 180, 90);
                        path.AddArc(width - radius * 2 - x, y, radius * 2, radius * 2, 270, 90);
                        path.AddArc(width - radius * 2 - x, height - radius * 2 - y, radius * 2, radius * 2, 0, 90);
                        path.AddArc(x, height - radius * 2 - y, radius * 2, radius * 2, 90, 90);
                        path.CloseAllFigures();
                        global::System.Drawing.Pen p = createPen(colorConverter, borderInfo.BorderPrototype.TopBorder);
                        g.DrawPath(p, path);
                        path.Dispose();
                        //draw inner rounded border for double type.
                        if (borderInfo.BorderPrototype.TopBorder.Pattern == PenPattern.Double)
                        {
                            x1 = x + borderInfo.BorderPrototype.TopBorder.Thickness + 2;
                            y1 = y + borderInfo.BorderPrototype.TopBorder.Thickness + 2;
                            // The inner outline is inset by a further thickness + 2, and its
                            // radius shrinks by the same amount: radius 20 with thickness 4 gives
                            // dRadius 14. When the radius is not above both 2 and the thickness,
                            // dRadius is 1.
                            float dRadius = 1;
                            if (radius - 2 > 0 && radius - 2 > borderInfo.BorderPrototype.TopBorder.Thickness - 2)
                                dRadius = (radius - borderInfo.BorderPrototype.TopBorder.Thickness - 2);
                            path = new global::System.Drawing.Drawing2D.GraphicsPath();
                            path.AddArc(x1, y1, dRadius * 2, dRadius * 2, 180, 90);
                            path.AddArc(width - dRadius * 2 - x1, y1, dRadius * 2, dRadius * 2, 270, 90);
                            path.AddArc(width - dRadius * 2 - x1, height - dRadius * 2 - y1, dRadius * 2, dRadius * 2, 0, 90);
                            path.AddArc(x1, height - dRadius * 2 - y1, dRadius * 2, dRadius * 2, 90, 90);
                            path.CloseAllFigures();
                            g.DrawPath(p, path);
                            path.Dispose();
                        }
                    }
                    catch (Exception) { }
                }
            }
            // Flush completes any pending GDI+ drawing before the bitmap is returned to Convert
            // for saving.
            g.Flush();
            return map;
        }

        /// <summary>
        /// Создание пера для отрисовки линии в BorderInfo.
        /// </summary>
        /// <param name="colorConverter">Конвертер.</param>
        /// <param name="modelPan">Перо.</param>
        /// <returns>Готовое перо.</returns>
        private global::System.Drawing.Pen createPen(ColorToIntConverter colorConverter, Model.LabelNs.Pen modelPan)
        {
            // The pen width is the model thickness with square caps, so strokes extend half a
            // thickness past their endpoints and fill the corners where edges meet. Double maps to
            // solid because CreateBitmap builds the double look from two strokes. A pattern
            // outside the switch keeps the pen's default solid style.
            global::System.Drawing.Pen p = new global::System.Drawing.Pen(this.convert(modelPan.Color), modelPan.Thickness);
            p.EndCap = global::System.Drawing.Drawing2D.LineCap.Square;
            p.StartCap = global::System.Drawing.Drawing2D.LineCap.Square;
            switch (modelPan.Pattern)
            {
                case PenPattern.Solid:
                    p.DashStyle = global::System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case PenPattern.Dashed:
                    p.DashStyle = global::System.Drawing.Drawing2D.DashStyle.Dash;
                    break;
                case PenPattern.Dotted:
                    p.DashStyle = global::System.Drawing.Drawing2D.DashStyle.Dot;
                    break;
                case PenPattern.Double:
                    p.DashStyle = global::System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
            }
            return p;
        }

        /// <summary>
        /// Reads the int as ARGB from high byte to low. BitConverter returns bytes in machine
        /// order, lowest first on little-endian systems, so 0xFF0000FF becomes alpha 255, red 0,
        /// green 0, blue 255.
        /// </summary>
        private global::System.Drawing.Color convert(int color)
        {
            byte[] bytes = BitConverter.GetBytes(color);
            return global::System.Drawing.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
        }

        /// <summary>
        /// Only one-way conversion is provided; writing a value back throws NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    }


}
