/*
 * Draws one label onto an ICanvas. It works on a clone of the label and applies the document's
 * text decoration. It clips to the label size from the document format and offsets the content by
 * the document margins. The label is drawn once, or twice into mirrored or repeated halves,
 * depending on the document Flag. Each pass builds a RenderingContext, records the border, lays
 * out inline content inside it, replays the border on top, then draws floating objects. Canvas
 * pushes and pops must stay paired, and RenderingContext pushes are unwound through the positions
 * taken with CurrentPos and Pop(pos).
 */
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Size = BrilaRix.Model.Size;

namespace BrilaRix.PrintDoc
{
    public class LabelRenderer
    {

        /// <summary>
        /// Passed to every RenderingContext; the public constructor sets it to 96x96.
        /// </summary>
        public System.Windows.Size PrinterResolution { get; set; }

        protected ICanvas Canvas;
        protected TextUtils TextUtils = TextUtils.GetInstance();
        protected MeasureUtil Measure = MeasureUtil.GetInstance();
        protected IInlineContentItemVisitorFactory InlineFactory = InlineContentItemVisitorFactory.GetInstance();
        protected TextDirectionUtil TextDirectionUtil = TextDirectionUtil.GetInstance();
        protected IBorderRenderer BorderRenderer = BorderRendererEx.GetInstance();
        protected PenUtil PenUtil = PenUtil.GetInstance();
        protected BorderUtil BorderUtil = BorderUtil.GetInstance();
        protected IFloatContentItemVisitorFactory FloatVisitorFactory = FloatContentItemVisitorFactory.GetInstance();
        protected Document Document;
        /// <summary>
        /// Passed unchanged to each RenderingContext created in RenderInternal.
        /// </summary>
        protected double ScaleFactor;

        /// <summary>
        /// Leaves Canvas and Document null, so a subclass using this must set both before
        /// RenderLabel, which dereferences them.
        /// </summary>
        protected LabelRenderer() { }

        public LabelRenderer(ICanvas canvas, Document doc, double scaleFactor)
        {
            this.Canvas = canvas;
            this.Document = doc;
            this.ScaleFactor = scaleFactor;
            PrinterResolution = new System.Windows.Size(96, 96);
        }

        /// <summary>
        /// A null label draws nothing.
        /// </summary>
        public virtual void RenderLabel(Label label)
        {
            if (label == null)
            {
                return;
            }
            // Later steps change the label (its Style, and the border units), so they act on the
            // result of Clone rather than on the caller's label.
            label = CloneLabel(label);

            HandleTextDecorations(label);

            Size labelSize = GetLabelSize(label);

            // The clip covers the full label size before the margin translation, so content
            // shifted by margins still cannot leave the label rectangle; the finally block removes
            // it even if rendering throws.
            Canvas.PushClip(new RectangleGeometry(new Rect(0, 0, labelSize.Width, labelSize.Height)));
            try
            {
                StartHandleMargins(labelSize);

                // Border values are converted from points to the document unit before any border
                // is measured or drawn.
                BorderUtil.ConvertBorderUnitsFromPt(label.Border, Document.Format.Unit);
                HandleFlags(label, labelSize);

                // Pops the margin translation pushed by StartHandleMargins; the two calls must
                // stay paired.
                EndHandleMargins();
            }
            finally
            {
                Canvas.Pop();
            }
        }

        protected Label CloneLabel(Label label)
        {
            return label.Clone();
        }

        /// <summary>
        /// Builds a new Size from the format's label dimensions; with DynamicHeight the label's own
        /// Height replaces the height only when it has a value.
        /// </summary>
        protected Size GetLabelSize(Label label)
        {
            var labelSize = new Size(Document.Format.Dimensions.Label);
            if (Document.Format.DynamicHeight)
            {
                labelSize.Height = label.Height.GetValueOrDefault(labelSize.Height);
            }

            return labelSize;
        }

        /// <summary>
        /// A null Decoration leaves the label untouched; otherwise the label gets a Style if it
        /// lacks one, and an uppercase font turns into an uppercase text transform.
        /// </summary>
        protected void HandleTextDecorations(Label label)
        {
            Decoration textFormat = Document.Format.Decoration;
            if (textFormat == null)
            {
                return;
            }

            if (label.Style == null)
            {
                label.Style = new Model.Style();
            }

            if (textFormat.Font != null && textFormat.Font.Uppercase)
            {
                label.Style.TextTransform = "uppercase";
            }
        }

        protected void EndHandleMargins()
        {
            Canvas.Pop();
        }

        /// <summary>
        /// Shrinks the size by the margin sums and moves the origin to the top-left margin. For
        /// example, a width of 100 with left and right margins of 5 becomes 90, drawn from x = 5.
        /// </summary>
        protected void StartHandleMargins(Size labelSize)
        {
            Margins labelMargins = GetLabelMargins();
            labelSize.Width -= (labelMargins.Left + labelMargins.Right);
            labelSize.Height -= (labelMargins.Top + labelMargins.Bottom);
            Canvas.PushTransform(new TranslateTransform(labelMargins.Left, labelMargins.Top));
        }

        /// <summary>
        /// When the document has no style or no margins, a new Margins object is returned instead.
        /// </summary>
        protected Margins GetLabelMargins()
        {
            Margins labelMargins;
            if (Document.Style == null || Document.Style.Margins == null)
            {
                labelMargins = new Margins();
            }
            else
            {
                labelMargins = Document.Style.Margins;
            }
            return labelMargins;
        }

        /// <summary>
        /// Fills the whole label rectangle with the decoration's label color; nothing is drawn when
        /// there is no decoration.
        /// </summary>
        protected void FillBackground(Size labelSize)
        {
            Decoration textFormat = Document.Format.Decoration;
            if (textFormat != null)
            {
                int labelColor = textFormat.LabelColor;
                System.Windows.Media.Color color = PenUtil.CreateColor(labelColor);
                IBrush brush = Canvas.CreateBrush(color);
                Canvas.DrawRectangle(brush, null, new Rect(0, 0, labelSize.Width, labelSize.Height));
            }
        }

        /// <summary>
        /// Returns the document's Flag, or null when it has none.
        /// </summary>
        protected Flag? GetFlag(Document document)
        {
            if (!document.Flag.HasValue)
            {
                return null;
            }

            return document.Flag;
        }

        /// <summary>
        /// The HOR flags split the height into two halves and the VER flags split the width. The _M
        /// flags turn one half by 180 degrees around its own centre; the _NM flags draw both halves
        /// upright. With no flag, or a value not listed, the label is drawn once over the full
        /// size.
        /// </summary>
        protected void HandleFlags(Model.Label label, Size labelSize)
        {
            Flag? flag = GetFlag(Document);

            if (flag.HasValue)
            {
                switch (flag)
                {
                    case Flag.HOR_U_M:
                        {
                            // For a 100x60 label the half is 100x30, so the rotation pivots on
                            // (50, 15) and turns the upper copy upside down in place.
                            var labelBounds = new Rect(new Point(0, 0), new System.Windows.Size(labelSize.Width, labelSize.Height / 2));
                            Canvas.PushTransform(new RotateTransform(180, labelBounds.CenterX(), labelBounds.CenterY()));
                            RenderInternal(label, labelBounds);
                            Canvas.Pop();

                            // Shifting down by the half height puts the second, upright copy at y
                            // 30 to 60 in the 100x60 example.
                            Canvas.PushTransform(new TranslateTransform(0, labelBounds.Height));
                            RenderInternal(label, labelBounds);
                            Canvas.Pop();
                        }
                        return;

                    case Flag.HOR_B_M:
                        {
                            var labelBounds = new Rect(new Point(0, 0), new System.Windows.Size(labelSize.Width, labelSize.Height / 2));
                            RenderInternal(label, labelBounds);

                            // The translation is pushed before the rotation, so the pivot at the
                            // half's centre is measured in shifted coordinates and the lower copy
                            // turns in place; both are popped afterwards.
                            Canvas.PushTransform(new TranslateTransform(0, labelBounds.Height));
                            Canvas.PushTransform(new RotateTransform(180, labelBounds.CenterX(), labelBounds.CenterY()));
                            RenderInternal(label, labelBounds);
                            Canvas.Pop();
                            Canvas.Pop();
                        }
                        return;

                    case Flag.HOR_U_NM:
                    case Flag.HOR_B_NM:
                    {
                        var labelBounds = new Rect(new Point(0, 0), new System.Windows.Size(labelSize.Width, labelSize.Height / 2));
                        RenderInternal(label, labelBounds);

                        Canvas.PushTransform(new TranslateTransform(0, labelBounds.Height));
                        RenderInternal(label, labelBounds);
                        Canvas.Pop();
                    }
                    return;

                    case Flag.VER_R_M:
                        {
                            var labelBounds = new Rect(new Point(0, 0), new System.Windows.Size(labelSize.Width / 2, labelSize.Height));
                            RenderInternal(label, labelBounds);

                            // As with HOR_B_M, but shifted by the half width, so the right copy is
                            // the one turned.
                            Canvas.PushTransform(new TranslateTransform(labelBounds.Width, 0));
                            Canvas.PushTransform(new RotateTransform(180, labelBounds.CenterX(), labelBounds.CenterY()));
                            RenderInternal(label, labelBounds);
                            Canvas.Pop();
                            Canvas.Pop();
                        }
                        return;

                    case Flag.VER_L_M:
                        {
                            var labelBounds = new Rect(new Point(0, 0), new System.Windows.Size(labelSize.Width / 2, labelSize.Height));
                            Canvas.PushTransform(new RotateTransform(180, labelBounds.CenterX(), labelBounds.CenterY()));
                            RenderInternal(label, labelBounds);
                            Canvas.Pop();

                            Canvas.PushTransform(new TranslateTransform(labelBounds.Width, 0));
                            RenderInternal(label, labelBounds);
                            Canvas.Pop();
                        }
                        return;

                    case Flag.VER_L_NM:
                    case Flag.VER_R_NM:
                        {
                            var labelBounds = new Rect(new Point(0, 0), new System.Windows.Size(labelSize.Width / 2, labelSize.Height));
                            RenderInternal(label, labelBounds);

                            Canvas.PushTransform(new TranslateTransform(labelBounds.Width, 0));
                            RenderInternal(label, labelBounds);
                            Canvas.Pop();
                        }
                        return;
                }
            }

            RenderInternal(label, new Rect(new Point(0, 0), new System.Windows.Size(labelSize.Width, labelSize.Height)));
        }

        /// <summary>
        /// Disposing the context at the end of the using block ends this pass; every pass gets its
        /// own context clipped to its bounds.
        /// </summary>
        protected void RenderInternal(Label label, Rect labelBounds)
        {
            using (var renderingContext = new RenderingContext(labelBounds, Canvas, ScaleFactor, PrinterResolution, Document.Format.Unit))
            {
                renderingContext.Push(new RectangleGeometry(labelBounds));
                RenderInlineThenFloat(label, labelBounds, renderingContext);
            }
        }

        /// <summary>
        /// pos is taken before RenderBorder pushes its clip and translation. RenderBorder shrinks
        /// labelSize to the area inside the border, so the inner bounds keep the origin and take
        /// the reduced size.
        /// </summary>
        protected void RenderInlineThenFloat(Label label, Rect labelBounds, RenderingContext renderingContext)
        {
            var labelSize = new Size { Width = (float)labelBounds.Width, Height = (float)labelBounds.Height };
            int pos = renderingContext.CurrentPos();

            RecordingCanvas borderCanvas = RenderBorder(labelSize, label.Border, renderingContext);

            var innerLabelBounds = new Rect(labelBounds.X, labelBounds.Y, labelSize.Width, labelSize.Height);
            RenderInlineContent(label, renderingContext, innerLabelBounds);

            // Unwinds the border's clip and translation before replaying the recorded border. This
            // draws the border in unshifted coordinates and on top of the inline content.
            renderingContext.Pop(pos);

            if (borderCanvas != null)
            {
                borderCanvas.Apply(renderingContext.Canvas);
            }

            RenderFloatContent(label, renderingContext, labelBounds);

            // Removes the margin undo and the clip pushed by RenderFloatContent.
            renderingContext.Pop(pos);
        }

        /// <summary>
        /// Floating objects are placed in the label's own coordinates, so the margin translation
        /// from StartHandleMargins is reversed first. Items that are ObjectItems marked
        /// NonPrintable are skipped.
        /// </summary>
        protected void RenderFloatContent(Label label, RenderingContext renderingContext, Rect labelBounds)
        {
            if (label == null || label.FloatingObjects == null)
            {
                return;
            }

            Margins labelMargins = GetLabelMargins();
            renderingContext.Push(new TranslateTransform(-labelMargins.Left, -labelMargins.Top));

            // The same as LabelBounds but in labe's coordinate system - not affected by label borders
            Rect boundsInLabelCoordinates = new Rect(labelBounds.TopLeft, labelBounds.Size);
            // Rect.Inflate grows each side by the given amount. For example, left and right
            // margins of 5 widen the rectangle by 10 on each side.
            boundsInLabelCoordinates.Inflate(labelMargins.Left + labelMargins.Right, labelMargins.Top + labelMargins.Bottom);

            renderingContext.Push(new RectangleGeometry(boundsInLabelCoordinates));
            IContentItemVisitor visitor = FloatVisitorFactory.Create(Document, renderingContext, GetDefStyleForObjects(label));
            foreach (ContentItem item in label.FloatingObjects)
            {
                var objectItem = item as ObjectItem;
                if (objectItem != null && objectItem.NonPrintable)
                {
                    continue;
                }

                item.accept(visitor);
            }
        }

        /// <summary>
        /// Always returns null, so the float visitor is created with no default style.
        /// </summary>
        protected Model.Style GetDefStyleForObjects(Label label)
        {
            return null;
        }

        protected void RenderInlineContent(Label label, RenderingContext renderingContext, Rect labelBounds)
        {
            if (label == null || label.InlineContent == null)
            {
                return;
            }

            // Inline content is clipped to the bounds inside the border.
            renderingContext.Push(new RectangleGeometry(labelBounds));

            // label.Style is dereferenced below and in HandleAutostretch, so a label without a
            // style is given an empty one, as HandleTextDecorations does.
            if (label.Style == null)
            {
                label.Style = new Model.Style();
            }

            VerticalAlignment verticalAlignment = TextUtils.GetVerticalAlignment(label.Style);
            // Set on the context before any item is visited.
            renderingContext.VerticalAlignment = verticalAlignment;

            // Taken before HandleDirection, so anything it pushes for text direction is unwound by
            // the final Pop(pos).
            int pos = renderingContext.CurrentPos();

            TextDirectionUtil.HandleDirection(renderingContext, labelBounds, label.Style.Direction);

            IContentItemVisitor visitor = InlineFactory.Create(Document, renderingContext, label.Style);

            foreach (ContentItem item in label.InlineContent)
            {
                item.accept(visitor);
            }

            // Flush runs after the last item so that content still held by the visitor is laid out
            // before stretching and drawing.
            InlineFactory.Flush(visitor);

            // Runs before Draw so that fitting applies to the laid-out content.
            HandleAutostretch(label, renderingContext);

            renderingContext.Draw();

            renderingContext.Pop(pos);
        }

        /// <summary>
        /// Only labels with Autostretch set are fitted. A Direction of 0, 90, 180 or 270 calls
        /// FitVerticaly; any other value, or none, leaves the layout as is.
        /// </summary>
        protected void HandleAutostretch(Label label, RenderingContext renderingContext)
        {
            if (!label.Autostretch)
            {
                return;
            }

            var direction = label.Style.Direction;

            if (direction != null)
            {
                switch ((int)direction)
                {
                    case 0:
                    case 90:
                        renderingContext.FitVerticaly();
                        break;
                    case 180:
                    case 270:
                        renderingContext.FitVerticaly();
                        break;
                }
            }
        }

        protected ICanvas CreateCanvas(DrawingContext drawingContext)
        {
            return new DrawingContextCanvas(drawingContext);
        }

        /// <summary>
        /// Describes only the left side of the border. Pen patterns other than the four listed
        /// leave the pattern null. For example, a thickness of 1.5 with a solid pattern gives
        /// "1.50pt solid #" followed by the color as eight hex digits.
        /// </summary>
        protected string GetBorder(Model.LabelNs.Border border)
        {
            if (border == null || border.LeftBorder == null)
            {
                return null;
            }

            var side = border.LeftBorder;

            string pattern = null;
            switch ((int)side.Pattern)
            {
                case (int)PenPattern.Solid:
                {
                    pattern = "solid";
                }
                break;

                case (int)PenPattern.Dashed:
                {
                    pattern = "dashed";
                }
                break;

                case (int)PenPattern.Dotted:
                {
                    pattern = "dotted";
                }
                break;

                case (int)PenPattern.Double:
                {
                    pattern = "double";
                }
                break;
            }

            string unit = "pt";
            return string.Format("{0:F}{1} {2} #{3:X8}", side.Thickness, unit, pattern, side.Color);
        }

        protected string GetMeasure(double measure)
        {
            string shortName = Measure.GetShortName(Document.Format.Unit);
            // Uses the invariant culture, so 2.5 becomes "2.50" followed by the unit's short name,
            // whatever the machine's locale.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F}{1}", measure, shortName);
        }

        /// <summary>
        /// With a null border, nothing is pushed and null is returned. Otherwise the border is
        /// recorded rather than drawn, and BorderRenderer returns the rectangle left inside it. The
        /// context is clipped and moved to that rectangle, and labelSize is reduced to its size.
        /// </summary>
        protected RecordingCanvas RenderBorder(Size labelSize, Model.LabelNs.Border border, RenderingContext renderingContext)
        {
            var borderCanvas = new RecordingCanvas();

            if (border == null)
            {
                return null;
            }

            var rect = new Rect(0, 0, labelSize.Width, labelSize.Height);

            rect = BorderRenderer.Render(borderCanvas, rect, border);

            renderingContext.Push(new RectangleGeometry(rect));
            renderingContext.Push(new TranslateTransform(rect.X, rect.Y));

            labelSize.Width = (float)rect.Width;
            labelSize.Height = (float)rect.Height;

            return borderCanvas;
        }

        /// <summary>
        /// Returns the file's bytes as Base64; File.ReadAllBytes throws if the file cannot be read.
        /// </summary>
        private string ReadImage(string path)
        {
            return Convert.ToBase64String(System.IO.File.ReadAllBytes(path));
        }

        /// <summary>
        /// Centres the image on the bounds' centre, with width and height set to 0.5, rotated by 90
        /// and keeping its aspect ratio.
        /// </summary>
        ImageItem GetImage(string path, Rect bounds)
        {
            ImageItem image = new ImageItem()
            {
                Src = ReadImage(path),
            };

            image.X = (float)bounds.CenterX();
            image.Y = (float)bounds.CenterY();
            image.Width = 0.5f;
            image.Height = 0.5f;

            image.Angle = 90;
            image.AspectRatio = true;

            return image;
        }

    }
}
