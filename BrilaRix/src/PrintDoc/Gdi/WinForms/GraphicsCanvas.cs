/*
 * Renders lines, rectangles, ellipses, text and images onto a System.Drawing Graphics, converting
 * WPF geometry, transforms and colors into their GDI+ counterparts. The Graphics field is the
 * current target: PushOpacity redirects it to an offscreen bitmap layer, and Pop composites that
 * layer back onto the parent with its alpha scaled. PushClip, PushTransform and PushOpacity all
 * record restore state on one shared stack, so every push needs exactly one matching Pop in
 * reverse order. GrayScale and Inverse recolor pens and brushes when they are created and images
 * when they are drawn, so pens and brushes made before a flag changes keep their old colors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BrilaRix.PrintDoc.Utils;
using Color = System.Windows.Media.Color;
using Size = BrilaRix.Model.Size;
using Point = System.Windows.Point;
using Pen = System.Drawing.Pen;
using Brush = System.Drawing.Brush;
using Matrix = System.Drawing.Drawing2D.Matrix;

namespace BrilaRix.PrintDoc.Gdi.WinForms
{
    public class GraphicsCanvas : ICanvas
    {
        /// <summary>
        /// Current drawing target. PushOpacity swaps it to a layer's Graphics and Pop swaps it back
        /// to the parent, so each draw call goes to whichever target is on top.
        /// </summary>
        protected Graphics Graphics;
        protected FontUtils FontUtils = FontUtils.GetInstance();
        protected TempFileUtil TempFileUtil = TempFileUtil.GetInstance();
        /// <summary>
        /// Restore state for Pop: a double for an opacity-1 push, an int placeholder when clipping
        /// is disabled, an OpacityInfo for a layer, a Region for a clip and a Matrix for a
        /// transform. The placeholders only keep the Push and Pop counts balanced.
        /// </summary>
        protected Stack<object> Stack = new Stack<object>();

        public bool UseGenericTypography { get; set; }
        public bool GrayScale { get; set; }
        public bool Inverse { get; set; }
        public bool EnforceTextColorBlack { get; set; }
        public bool ClippingDisabled { get; set; }

        /// <summary>
        /// The NativeImpl setter stores the Graphics before PrepareGraphics scales it.
        /// UseGenericTypography starts false, so DrawText takes the shifted DrawString path.
        /// </summary>
        public GraphicsCanvas(Graphics graphics)
        {
            NativeImpl = graphics;
            PrepareGraphics(graphics, 0.010416667f);
            UseGenericTypography = false;
        }

        /// <summary>
        /// Sets the page unit to inches and prepends a uniform scale, so a world coordinate x lands
        /// at x * pointToUnitScale inches: with a scale of 0.01, a point at 300 maps to 3 inches.
        /// PushOpacity reuses this method for layer bitmaps.
        /// </summary>
        protected static void PrepareGraphics(Graphics graphics, float pointToUnitScale)
        {
            //point to inch
            graphics.PageUnit = GraphicsUnit.Inch;

            using (var transform = new Matrix(pointToUnitScale, 0, 0, pointToUnitScale, 0, 0))
            {
                graphics.MultiplyTransform(transform);
            }

            // Quality settings shared by the page and every opacity layer: no shape antialiasing
            // and nearest-neighbor image scaling, but antialiased text.
            graphics.SmoothingMode = SmoothingMode.None;
            graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

        }



        /// <summary>
        /// A pen whose style is "double" is drawn as two thin parallel lines instead of one stroke.
        /// </summary>
        public void DrawLine(IPen pen, Point begin, Point end)
        {
            var penImpl = (PenImpl)pen;
            if (IsDoubleStyle(penImpl))
            {
                var originalPen = penImpl.Pen;
                // Each of the two lines gets a third of the original width, which leaves a third
                // as the gap; for width 3, pen2 is 1 wide.
                var pen2 = new Pen(originalPen.Brush, (float)(originalPen.Width / 3));
                var vector = new Vector(end.X - begin.X, end.Y - begin.Y);
                float length = (float)vector.Length;
                vector.Normalize();
                // Acos of the dot product with the x axis gives 0 to 180 degrees, and the sign of
                // Y picks the direction, so the rotation takes the x axis onto the line. For begin
                // (0,0) and end (0,10), the angle is 90 and Y > 0, so the rotation is +90.
                double angle = Math.Acos(new Vector(1, 0) * vector) * 180 / Math.PI;
                var matrix = new System.Windows.Media.Matrix();
                matrix.Rotate((float)(vector.Y > 0 ? angle : -angle));
                matrix.Translate((float)begin.X, (float)begin.Y);
                // In this rotated frame the line runs from the origin along x. The Pop call below
                // restores the previous transform.
                PushTransform(new MatrixTransform(matrix));
                float d = pen2.Width;
                // The lines sit at y = -d and y = d, one pen2 width either side of the centerline,
                // so their outer edges span three pen2 widths, the same as the original stroke.
                Graphics.DrawLine(pen2, new PointF(0, -d), new PointF(length, -d));
                Graphics.DrawLine(pen2, new PointF(0, d), new PointF(length, d));
                pen2.Dispose();
                Pop();
                return;
            }

            Graphics.DrawLine(GetNativImpl<Pen>(pen), PointF(begin), PointF(end));
        }

        /// <summary>
        /// Same as a rounded rectangle with zero radii, which CanvasGraphicsHelper draws as a plain
        /// rectangle.
        /// </summary>
        public void DrawRectangle(IBrush brush, IPen pen, Rect rectangle)
        {
            DrawRoundedRectangle(brush, pen, rectangle, 0, 0);
        }

        /// <summary>
        /// Creates and disposes a Font and a text brush on every call. The Font uses world units,
        /// so FontSize scales with the current transform.
        /// </summary>
        public void DrawText(string text, FontInfo fontInfo, Point origin)
        {
            using (var font = FontUtils.GetFont(fontInfo))
            {
                using (var brush = CreateTextColorBrush(fontInfo))
                {
                    // The default path shifts the x origin left by FontSize / 6 (2 units for size
                    // 12) and uses the default StringFormat. The generic-typography path draws at
                    // the exact origin with StringFormat.GenericTypographic.
                    if (!UseGenericTypography)
                    {
                        Graphics.DrawString(text, font, GetNativImpl<Brush>(brush),
                            (float)(origin.X - fontInfo.FontSize / 6), (float)(origin.Y));
                    }
                    else
                    {
                        Graphics.DrawString(text, font, GetNativImpl<Brush>(brush), PointF(origin), StringFormat.GenericTypographic);
                    }

                }
            }
        }

        /// <summary>
        /// Shrinks the rectangle by half the pen thickness on every side so the stroke stays inside
        /// the given bounds: (0,0,100,50) with thickness 4 becomes (2,2,96,46). A null pen gives
        /// thickness 0 and no border.
        /// </summary>
        public void DrawRoundedRectangle(IBrush brush, IPen pen, Rect rectangle, double radiusX, double radiusY)
        {
            var penImpl = (PenImpl)pen;
            double strokeWidth = penImpl == null ? 0 : penImpl.Thickness;
            double halfStrokeWidth = strokeWidth / 2;
            rectangle.X += halfStrokeWidth;
            rectangle.Y += halfStrokeWidth;
            rectangle.Width -= strokeWidth;
            rectangle.Height -= strokeWidth;

            // Double style strokes two outlines, one grown by d on each side and one shrunk by d,
            // where d is a third of the pen width. The fill covers only the inner rectangle and is
            // drawn as a plain rectangle.
            if (penImpl != null && IsDoubleStyle(penImpl))
            {
                var originalPen = penImpl.Pen;
                var pen2 = new Pen(originalPen.Brush, (float)(originalPen.Width / 3));
                float d = pen2.Width;
                var spaceRectangle = rectangle;
                var borderRectangle = rectangle;
                spaceRectangle.Inflate(d, d);
                borderRectangle.Inflate(-d, -d);
                if (brush != null)
                {
                    Graphics.FillRectangle(GetNativImpl<Brush>(brush), ToRectangle(borderRectangle));
                }
                CanvasGraphicsHelper.Instance.DrawRoundedRectangle(Graphics, pen2, spaceRectangle, radiusX, radiusY);
                CanvasGraphicsHelper.Instance.DrawRoundedRectangle(Graphics, pen2, borderRectangle, radiusX, radiusY);
            }
            else
            {
                // Fill first, then stroke, so the border is painted over the edge of the fill.
                if (brush != null)
                {
                    CanvasGraphicsHelper.Instance.FillRoundedRectangle(Graphics, 
                        GetNativImpl<Brush>(brush), rectangle, radiusX, radiusY);
                }

                if (penImpl != null)
                {
                    CanvasGraphicsHelper.Instance.DrawRoundedRectangle(Graphics, 
                        GetNativImpl<Pen>(pen), rectangle, radiusX, radiusY);
                }
            }
        }

        /// <summary>
        /// The ellipse is centered on center with the given radii; unlike DrawRoundedRectangle, its
        /// bounds are not shrunk for the pen thickness.
        /// </summary>
        public void DrawEllipse(IBrush brush, IPen pen, Point center, double radiusX, double radiusY)
        {
            var penImpl = (PenImpl)pen;
            if (pen != null && IsDoubleStyle(penImpl))
            {
                float originalWidth = penImpl.Pen.Width;
                float singleWidth = originalWidth / 3;
                var singlePen = new Pen(penImpl.Pen.Brush, singleWidth);
                // k is the distance between the two outlines, W/2 - W/6 = W/3: for width 3, the
                // outlines lie at radius r and r - 1, each 1 wide. The fill covers the full outer
                // ellipse.
                double k = originalWidth / 2 - singleWidth / 2;
                if (brush != null)
                {
                    Graphics.FillEllipse(GetNativImpl<Brush>(brush), EllipseRect(center, (float)radiusX, (float)radiusY));
                }
                Graphics.DrawEllipse(singlePen, EllipseRect(center, (float)radiusX, (float)radiusY));
                Graphics.DrawEllipse(singlePen, EllipseRect(center, (float)(radiusX - k), (float)(radiusY - k)));
            }
            else
            {
                if (brush != null)
                {
                    Graphics.FillEllipse(GetNativImpl<Brush>(brush), EllipseRect(center, (float)radiusX, (float)radiusY));
                }

                if (pen != null)
                {
                    Graphics.DrawEllipse(GetNativImpl<Pen>(pen), EllipseRect(center, (float)radiusX, (float)radiusY));
                }
            }
        }

        protected PointF ToPoint(Point point)
        {
            return new PointF((float)point.X, (float)point.Y);
        }

        /// <summary>
        /// BitmapFromSource writes a temporary file, so the conversion sits between
        /// StartWatchTempFiles and the CleanupWatchingFiles call in finally. The using block
        /// disposes the Bitmap before that cleanup runs.
        /// </summary>
        public void DrawImage(ImageSource imageSource, Rect rectangle)
        {
            TempFileUtil.StartWatchTempFiles();

            try
            {
                using (var image = BitmapFromSource((BitmapSource)imageSource))
                {
                    // With GrayScale or Inverse set, the three-point overload maps the image
                    // corners to the rectangle's top-left, top-right and bottom-left and applies
                    // the color matrix; otherwise the bitmap is drawn unchanged. Both paths map
                    // the whole image, in pixel units, onto the rectangle.
                    var attributes = CreateGrayscaleAttributes();
                    if (attributes != null)
                    {
                        Graphics.DrawImage(image, new[] { ToPoint(rectangle.TopLeft), ToPoint(rectangle.TopRight), ToPoint(rectangle.BottomLeft) },
                            new RectangleF(0, 0, image.Width, image.Height), GraphicsUnit.Pixel, attributes);
                    }
                    else
                    {
                        Graphics.DrawImage(image, ToRectangle(rectangle), new RectangleF(0, 0, image.Width, image.Height),
                            GraphicsUnit.Pixel);
                    }
                }
            }
            finally
            {
                TempFileUtil.CleanupWatchingFiles();
            }
        }

        /// <summary>
        /// Opacity outside 0..1 throws. A value equal to 1 by OpacityUtil.Equal pushes only the
        /// double, so Pop stays balanced and drawing continues on the current target.
        /// </summary>
        public void PushOpacity(double opacity, Size viewPortSize)
        {
            if (opacity < 0 || opacity > 1)
            {
                throw new ArgumentException("Opacity wrong value -> " + opacity);
            }

            if (OpacityUtil.GetInstance().Equal(opacity, 1))
            {
                Stack.Push(opacity);
                return;
            }

            // Any other value starts a layer: a bitmap sized to the viewport in device pixels at
            // the target's DPI. Its Graphics becomes the current target until Pop blends it back.
            float pointToUnitScaleFactor;
            var sizeInPixels = GetSizeInPixels(viewPortSize, out pointToUnitScaleFactor);
            var bitmap = new Bitmap((int)sizeInPixels.Width, (int)sizeInPixels.Height);
            bitmap.SetResolution(Graphics.DpiX, Graphics.DpiY);
            var graphics = Graphics.FromImage(bitmap);
            PrepareGraphics(graphics, pointToUnitScaleFactor);
            
            // Multiplying by 1 / pointToUnitScaleFactor cancels the scale PrepareGraphics just
            // applied, so the layer's world transform returns to identity (up to float rounding)
            // while keeping the page unit and quality settings.
            using (var transform = new Matrix(1 / pointToUnitScaleFactor, 0, 0, 1 / pointToUnitScaleFactor, 0, 0))
            {
                graphics.MultiplyTransform(transform);
            }

            var opacityInfo = new OpacityInfo
            {
                Bitmap = bitmap,
                ParentGraphics = Graphics,
                Graphics = graphics,
                Opacity = (float)opacity,
                BlockSize = viewPortSize
            };

            // From here on every draw call lands in the bitmap; the OpacityInfo keeps the parent
            // so Pop can restore it.
            Graphics = graphics;
            Stack.Push(opacityInfo);

        }

        /// <summary>
        /// Measures the current world transform's scale by mapping (0,0) and (1,0) and taking their
        /// distance, which rotation does not change. The size is viewport × scale × DpiX: with
        /// scale 0.01, a 500×300 viewport and 200 DPI, the result is 1000×600. A null viewport
        /// returns null but still sets the out factor.
        /// </summary>
        protected Size GetSizeInPixels(Size viewPortSize, out float pointToUnitScaleFactor)
        {
            using (var matrix = Graphics.Transform)
            {
                var p5 = new[] { new PointF(0, 0), new PointF(1, 0) };
                matrix.TransformPoints(p5);

                var pointToUnitScaleVector = new Vector(p5[0].X - p5[1].X, p5[0].Y - p5[1].Y);
                var pointToUnitScale = (float)pointToUnitScaleVector.Length;
                pointToUnitScaleFactor = pointToUnitScale;

                if (viewPortSize != null)
                {
                    float widthInUnits = viewPortSize.Width * pointToUnitScale;
                    float heightInUnits = viewPortSize.Height * pointToUnitScale;

                    return new Size
                    {
                        Width = widthInUnits * Graphics.DpiX,
                        Height = heightInUnits * Graphics.DpiX
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// With clipping disabled, pushes an int placeholder that Pop ignores, so nothing is
        /// clipped but Push and Pop still pair up.
        /// </summary>
        public void PushClip(Geometry clipGeometry)
        {
            if (ClippingDisabled)
            {
                Stack.Push(1);
                return;
            }
            // The current clip is saved for Pop, then intersected with the new geometry, so nested
            // clips can only shrink the visible area.
            Stack.Push(Graphics.Clip);
            var region = Graphics.Clip;
            region.Intersect(ToRegion(clipGeometry));
            Graphics.Clip = region;
        }

        /// <summary>
        /// Saves the current transform and prepends the new one (MultiplyTransform's default
        /// order), so the new transform applies in the caller's current coordinate space.
        /// </summary>
        public void PushTransform(System.Windows.Media.Transform transform)
        {
            Stack.Push(Graphics.Transform);
            var matrix = ToMatrix(transform);
            Graphics.MultiplyTransform(matrix);
        }

        /// <summary>
        /// Dispatches on the type of the popped entry. Doubles and ints from placeholder pushes
        /// match no branch and are dropped. An empty stack makes Stack.Pop throw.
        /// </summary>
        public void Pop()
        {
            object obj = Stack.Pop();
            if (obj is OpacityInfo)
            {
                var opacityInfo = (OpacityInfo)obj;
                // The layer is flushed before its bitmap is read. The bitmap is then drawn onto
                // the parent as a parallelogram from (0,0) to BlockSize in the parent's world
                // units, with alpha scaled by the layer opacity.
                Graphics.Flush();
                var attributes = CreateImageAttributes(opacityInfo.Opacity);
                opacityInfo.ParentGraphics.DrawImage(opacityInfo.Bitmap,
                    new[]
                    {
                        new PointF(0f, 0f),
                        new PointF(opacityInfo.BlockSize.Width, 0f),
                        new PointF(0f, opacityInfo.BlockSize.Height)
                    },
                    new RectangleF(0, 0, opacityInfo.Bitmap.Width, opacityInfo.Bitmap.Height),
                    GraphicsUnit.Pixel, attributes);
                attributes.Dispose();
                // The parent target is restored before the layer's Graphics and Bitmap are
                // disposed; ParentGraphics itself stays alive.
                Graphics = opacityInfo.ParentGraphics;
                opacityInfo.Dispose();
                return;
            }

            if (obj is Region)
            {
                var region = (Region)obj;
                Graphics.Clip = region;
                return;
            }

            // Restoring a saved transform also disposes the Matrix that PushTransform stored.
            if (obj is Matrix)
            {
                var matrix = (Matrix)obj;
                Graphics.Transform = matrix;
                matrix.Dispose();
            }
        }

        /// <summary>
        /// Identity color matrix except the alpha diagonal, so each pixel's alpha is multiplied by
        /// opacity: 0.5 turns alpha 255 into about 128 and leaves RGB unchanged.
        /// </summary>
        protected ImageAttributes CreateImageAttributes(float opacity)
        {
            var attributes = new ImageAttributes();
            var colorMatrix = new ColorMatrix(new[]
            {
                new[] {1f, 0f, 0f, 0f, 0f },
                new[] {0f, 1f, 0f, 0f, 0f },
                new[] {0f, 0f, 1f, 0f, 0f },
                new[] {0f, 0f, 0f, opacity, 0f  },
                new[] {0f, 0f, 0f, 0f, 1f  }
            });
            attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            return attributes;
        }

        /// <summary>
        /// Image counterpart of TransformColor. It returns null when neither flag is set, which
        /// DrawImage treats as drawing the image unchanged. In GDI+ color matrices each row is an
        /// input channel, and the last row adds a constant offset.
        /// </summary>
        protected ImageAttributes CreateGrayscaleAttributes()
        {
            var attributes = new ImageAttributes();
            float[][] rgbMatrix;
            if (GrayScale && Inverse)
            {
                // Gray, then invert: each channel becomes 1 - (0.21 R + 0.72 G + 0.07 B) on the
                // 0..1 scale, with alpha untouched.
                rgbMatrix = new[]
                {
                    new[] {-0.21f, -0.21f, -0.21f, 0f, 0f },
                    new[] {-0.72f, -0.72f, -0.72f, 0f, 0f },
                    new[] {-0.07f, -0.07f, -0.07f, 0f, 0f },
                    new[] {0f, 0f, 0f, 1, 0f              },
                    new[] {1f, 1f, 1f, 0f, 1f             }
                };
            }
            else if (GrayScale)
            {
                // Each output channel gets the weighted sum 0.21 R + 0.72 G + 0.07 B, the same
                // weights TransformColor uses.
                rgbMatrix = new[]
                {
                    new[] {0.21f, 0.21f, 0.21f, 0f, 0f },
                    new[] {0.72f, 0.72f, 0.72f, 0f, 0f },
                    new[] {0.07f, 0.07f, 0.07f, 0f, 0f },
                    new[] {0f, 0f, 0f, 1, 0f           },
                    new[] {0f, 0f, 0f, 0f, 1f          }
                };
            }
            else if (Inverse)
            {
                // Each channel becomes 1 - value, so white turns black and black turns white.
                rgbMatrix = new[]
                {
                    new[] {-1f, 0f, 0f, 0f, 0f},
                    new[] {0f, -1f, 0f, 0f, 0f},
                    new[] {0f, 0f, -1f, 0f, 0f},
                    new[] {0f, 0f, 0f, 1, 0f},
                    new[] {1f, 1f, 1f, 0f, 1f}
                };
            }
            else
            {
                return null;
            }

            var colorMatrix = new System.Drawing.Imaging.ColorMatrix(rgbMatrix);
            attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            return attributes;
        }

        /// <summary>
        /// Pen and brush colors pass through TransformColor when created, and their opacity source
        /// is fixed at 1.
        /// </summary>
        public IPen CreatePen(System.Windows.Media.Color color, double thickness, string dashStyle)
        {
            return new PenImpl(TransformColor(ToColor(color)), (float)thickness, dashStyle, () => 1);
        }

        public IBrush CreateBrush(System.Windows.Media.Color color)
        {
            return new BrushImpl(TransformColor(ToColor(color)), () => 1);
        }
        #region IGraphicResource Members

        /// <summary>
        /// Setting this retargets all later drawing. While an opacity layer is active, the getter
        /// returns the layer's Graphics.
        /// </summary>
        public object NativeImpl { get { return Graphics; } set { Graphics = (Graphics)value; } }

        #endregion

        #region IDisposable Members

        public void Dispose()
        { }

        #endregion

        #region Help Methods

        /// <summary>
        /// With the literal first, a null Style simply fails to match.
        /// </summary>
        protected bool IsDoubleStyle(PenImpl penImpl)
        {
            return "double".Equals(penImpl.Style);
        }

        /// <summary>
        /// Builds the text brush from FontInfo.FontColor through CreateBrush, so GrayScale and
        /// Inverse apply. With EnforceTextColorBlack, any resulting color whose RGB is not pure
        /// white is replaced by opaque black, which skips TransformColor. Pure white keeps its
        /// brush, alpha included.
        /// </summary>
        protected IBrush CreateTextColorBrush(FontInfo fontInfo)
        {
            uint nativeColor = (uint)fontInfo.FontColor;
            IBrush brush = CreateBrush(PenUtil.GetInstance().CreateColor((int)nativeColor));
            if (EnforceTextColorBlack)
            {
                // Reads back the color actually placed in the SolidBrush after TransformColor, not
                // the raw font color.
                nativeColor = (uint)((SolidBrush)((BrushImpl)brush).Brush).Color.ToArgb();
                if ((nativeColor & 0xFFFFFF) != 0xFFFFFF)
                {
                    brush.Dispose();
                    nativeColor = 0xFF000000;
                    Color color = PenUtil.GetInstance().CreateColor((int) nativeColor);
                    return new BrushImpl(ToColor(color), () => 1);
                }
            }
            return brush;
        }

        /// <summary>
        /// Bounding box from the center and radii: center (50,40) with radii 10 and 5 gives
        /// (40,35,20,10).
        /// </summary>
        protected RectangleF EllipseRect(Point center, float radiusX, float radiusY)
        {
            return new RectangleF((float)(center.X - radiusX), (float)(center.Y - radiusY), 2 * radiusX, 2 * radiusY);
        }

        /// <summary>
        /// Recursively converts a WPF geometry into a GDI+ Region. A combined geometry builds its
        /// first operand and merges the second with the matching Region operation. Rectangles,
        /// polyline paths, lines and ellipses (through their bounds) become regions directly, and
        /// any other type throws.
        /// </summary>
        protected Region ToRegion(Geometry clipGeometry)
        {
            Region region;
            if (clipGeometry is CombinedGeometry)
            {
                var combined = (CombinedGeometry)clipGeometry;
                region = ToRegion(combined.Geometry1);
                switch (combined.GeometryCombineMode)
                {
                    case GeometryCombineMode.Union:
                        region.Union(ToRegion(combined.Geometry2));
                        break;
                    case GeometryCombineMode.Exclude:
                        region.Exclude(ToRegion(combined.Geometry2));
                        break;
                    case GeometryCombineMode.Intersect:
                        region.Intersect(ToRegion(combined.Geometry2));
                        break;
                    case GeometryCombineMode.Xor:
                        region.Xor(ToRegion(combined.Geometry2));
                        break;
                    default:
                        throw new InvalidOperationException("Unsupported combine mode " + combined.GeometryCombineMode);
                }
            }
            else if (clipGeometry is RectangleGeometry)
            {
                var rectangleGeometry = (RectangleGeometry)clipGeometry;
                region = new Region(ToRectangle(rectangleGeometry.Rect));
            }
            else if (clipGeometry is PathGeometry)
            {
                var pathGeometry = (PathGeometry)clipGeometry;
                region = new Region(ToGraphicsPath(pathGeometry));
            }
            else if (clipGeometry is LineGeometry)
            {
                var lineGeometry = (LineGeometry)clipGeometry;
                var graphicsPath = new GraphicsPath();
                graphicsPath.AddLine(PointF(lineGeometry.StartPoint), PointF(lineGeometry.EndPoint));
                region = new Region(graphicsPath);
            }
            else if (clipGeometry is EllipseGeometry)
            {
                var ellipseGeometry = (EllipseGeometry)clipGeometry;
                var graphicsPath = new GraphicsPath();
                graphicsPath.AddEllipse(ToRectangle(ellipseGeometry.Bounds));
                region = new Region(graphicsPath);
            }
            else
            {
                throw new InvalidOperationException("Unsupported geometry " + clipGeometry.GetType());
            }

            return region;
        }

        /// <summary>
        /// Only PolyLineSegment is accepted. Each one becomes a closed polygon starting at its
        /// figure's StartPoint, so a start of (0,0) with points (10,0) and (10,10) yields a
        /// triangle. Any other segment type throws.
        /// </summary>
        protected GraphicsPath ToGraphicsPath(PathGeometry pathGeometry)
        {
            var result = new GraphicsPath();
            foreach (var figure in pathGeometry.Figures)
            {
                foreach (var segment in figure.Segments)
                {
                    if (segment is PolyLineSegment)
                    {
                        var points = new[] { figure.StartPoint }.Concat(((PolyLineSegment)segment).Points).Select(PointF);
                        result.AddPolygon(points.ToArray());
                    }
                    else
                    {
                        throw new InvalidOperationException("Unsupported segement type " + segment);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// WPF and GDI+ matrices share the same element order (M11, M12, M21, M22, then the
        /// offsets), so the values copy across one to one.
        /// </summary>
        protected Matrix ToMatrix(System.Windows.Media.Transform transform)
        {
            var m = transform.Value;
            return new Matrix((float)m.M11, (float)m.M12, (float)m.M21, (float)m.M22, (float)m.OffsetX, (float)m.OffsetY);
        }

        /// <summary>
        /// Unwraps an IGraphicResource to its native object; a null resource yields null, which
        /// works for the reference types used here.
        /// </summary>
        protected T GetNativImpl<T>(IGraphicResource resource)
        {
            return (T)(resource == null ? null : resource.NativeImpl);
        }

        protected PointF PointF(Point point)
        {
            return new PointF((float)point.X, (float)point.Y);
        }

        /// <summary>
        /// The gray conversion runs before inversion, and alpha is kept. Example: (200,100,0) gives
        /// 0.21·200 + 0.72·100 = 114 for each channel, and Inverse then gives ~114 = 141.
        /// </summary>
        protected System.Drawing.Color TransformColor(System.Drawing.Color c)
        {
            if (!GrayScale && !Inverse)
            {
                return c; 
            }
            byte newR = c.R;
            byte newG = c.G;
            byte newB = c.B;
            if (GrayScale)
            {
                byte newGrayValue = (byte)Math.Round(0.21 * newR + 0.72 * newG + 0.07 * newB);
                newB = newGrayValue;
                newG = newGrayValue;
                newR = newGrayValue;
            }
            if (Inverse)
            {
                newR = (byte)~newR;
                newG = (byte)~newG;
                newB = (byte)~newB;
            }
            return System.Drawing.Color.FromArgb(c.A, newR, newG, newB);
        }

        protected System.Drawing.Color ToColor(System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        protected RectangleF ToRectangle(Rect rect)
        {
            return new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }

        #endregion

        #region WPF

        /// <summary>
        /// Round-trips the WPF bitmap through a temporary file: it is PNG-encoded into a file
        /// created with a .bmp extension, then loaded with the System.Drawing Bitmap file
        /// constructor. The caller disposes the returned Bitmap; DrawImage wraps this call in
        /// TempFileUtil's watch and cleanup calls.
        /// </summary>
        public Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            string path = TempFileUtil.CreateTempFile("canvas-img", ".bmp");
            using (var stream = new FileStream(path, FileMode.Create))
            {
                new PngBitmapEncoder { Frames = { BitmapFrame.Create(bitmapsource) } }.Save(stream);
            }
            return new Bitmap(path);
        }

        #endregion
    }
}
