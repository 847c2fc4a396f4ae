/*
 * Lays out and draws one printed page of a label document onto a canvas. Init fixes the page
 * number, builds the unit-to-screen matrix and picks that page's slice of labels, so it must run
 * before Render. Render then pushes a stack of transforms (unit scaling, optional auto-fit, page
 * margins), draws optional debug grid lines, and places each label in a row-by-column grid through
 * a LabelRenderer. The BackSidePage flag is shared between page setup, the label loop and
 * GetLabelTransformations, where it mirrors or rotates labels for two-sided printing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.PrintDoc.Printer.Cab;
using BrilaRix.PrintDoc.Gdi.WinForms;
using Size = System.Windows.Size;

namespace BrilaRix.PrintDoc.Renderers
{
    public class DocPageRenderer
    {
        /// <summary>
        /// Converts document units into WPF device-independent units, which are 96 per inch, so one
        /// centimetre is 96 / 2.54 and one millimetre is a tenth of that.
        /// </summary>
        public const double ScaleFactorCm = 37.79527559055118;
        public const double ScaleFactorMm = 3.7795275590551176;
        public const double ScaleFactorInch = 96;

        protected int DefaultResolution = 96;
        /// <summary>
        /// Helpers are process-wide instances taken once per renderer through GetInstance.
        /// </summary>
        protected PrinterUtil PrinterUtil = PrintDoc.PrinterUtil.GetInstance();
        protected MeasureUtil MeasureUtil = PrintDoc.MeasureUtil.GetInstance();
        protected FormatUtil FormatUtil = PrintDoc.FormatUtil.GetInstance();
        protected PenUtil PenUtil = PrintDoc.Gdi.PenUtil.GetInstance();
        protected LabelRendererFactory LabelRendererFactory = PrintDoc.LabelRendererFactory.GetInstance();
        protected PrintDebugUtil PrintDebugUtil = PrintDoc.Utils.PrintDebugUtil.GetInstance();
        protected double ScaleFactor = ScaleFactorCm;

        protected int PageCount;
        /// <summary>
        /// Maps document units to device-independent units; rebuilt by Init, so any Scale call has
        /// to come after Init.
        /// </summary>
        protected Matrix CmTransform;
        protected int PageNumber;
        /// <summary>
        /// True when the current page, or in the two-sided Cab loop the current column, is printed
        /// on the reverse side.
        /// </summary>
        protected bool BackSidePage;

        public Document Document { get; set; }
        public Format Format { get; set; }
        public bool AutoScale { get; set; }
        public bool RenderAsBitmap { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public int LabelsPerPage { get; protected set; }
        public List<Label> PageLabels { get; protected set; }
        public Size PrintResolution { get; set; }
        public Margins Offsets { get; set; }
        public ILabelsSupplier LabelsSupplier { get; set; }

        public DocPageRenderer()
        {
            // Resolution defaults to 96 x 96 until a caller sets PrintResolution.
            PrintResolution = new Size(DefaultResolution, DefaultResolution);
        }

        public void Init(Document document, int pageNamber)
        {
            PageNumber = pageNamber;
            Document = document;
            InitTransformationMatrix();
            InitPageLabels();
        }

        public void Scale(double x, double y)
        {
            Matrix scale = new ScaleTransform(x, y).Value;
            // Both matrices are pure scales with no translation, so the product simply multiplies
            // the unit factor, e.g. centimetres (about 37.8) times 2 gives about 75.6.
            CmTransform = scale * CmTransform;
        }

        protected void InitPageLabels()
        {
            List<Label> labels = Document.Labels;
            if (labels == null)
            {
                return;
            }
            int columns = Document.Format.Page.Layout.Columns;
            int rows = Document.Format.Page.Layout.Rows;
            LabelsPerPage = columns * rows;
            // Example: a 3 x 4 layout holds 12 labels; page 2 starts at index 24, and with 30
            // labels amount is min(6, 12) = 6.
            int pos = PageNumber * LabelsPerPage;
            // With two-sided printing the second half of the label list is treated as back sides;
            // for 30 labels, any page starting at index 15 or later is a back page.
            BackSidePage = Document.TwoSidedPrint && !(pos < labels.Count / 2);
            int amount = System.Math.Min(labels.Count - pos, LabelsPerPage);
            if (LabelsSupplier != null)
            {
                PageLabels = LabelsSupplier.GetLabels(amount);
            }
            else
            {
                // A page number past the last label gives a zero or negative amount, and the page
                // then gets an empty list rather than a range error.
                PageLabels = (amount > 0 ? labels.GetRange(pos, amount) : new List<Label>());
            }
            // Rounds up: 30 labels at 12 per page gives 2 full pages plus a remainder, so 3.
            PageCount = labels.Count / LabelsPerPage;
            if (labels.Count % LabelsPerPage > 0)
            {
                PageCount++;
            }
        }

        protected void InitTransformationMatrix()
        {
            switch (Document.Format.Unit)
            {
                case Unit.Inches:
                    ScaleFactor = ScaleFactorInch;
                    break;
                case Unit.Millimeters:
                    ScaleFactor = ScaleFactorMm;
                    break;
                default:
                    ScaleFactor = ScaleFactorCm;
                    break;
            }
            CmTransform = new Matrix(ScaleFactor, 0, 0, ScaleFactor, 0, 0);
        }

        public void Render(DrawingContext drawingContext)
        {
            DrawingContextCanvas drawingContextCanvas = new DrawingContextCanvas(drawingContext);
            Render(drawingContextCanvas);
        }

        public void Render(ICanvas canvas)
        {
            // Without Init nothing is drawn and no transform is pushed.
            if (Document == null) return;
            canvas.PushTransform(new MatrixTransform(CmTransform));
            HandleAutoScale(canvas);
            RenderDebugGrid(canvas);
            DrawCutOffLine(canvas);
            canvas.PushTransform(GetPageMarginsTransform(canvas));
            RenderLabels(canvas);
            if (AutoScale)
            {
                // HandleAutoScale always pushes exactly one transform when AutoScale is on, so
                // this pop, together with the two below, undoes the margins, auto-scale and unit
                // transforms in reverse order.
                canvas.Pop();
            }
            canvas.Pop();
            canvas.Pop();
        }

        protected void DrawCutOffLine(ICanvas canvas)
        {
        }

        protected void HandleAutoScale(ICanvas canvas)
        {
            if (!AutoScale) return;

            // The requested size is converted at 96 per inch into document units so it can be
            // compared directly with the page size.
            double requestedWidth = MeasureUtil.GetMeasure(Width, Document.Format.Unit, 96);
            double requestedHeight = MeasureUtil.GetMeasure(Height, Document.Format.Unit, 96);

            Page page = Document.Format.Page;

            double scaleX = requestedWidth / page.Size.Width;
            double scaleY = requestedHeight / page.Size.Height;

            // The smaller ratio keeps the whole page visible; e.g. a page of 20 x 30 in a space of
            // 10 x 30 gives min(0.5, 1) = 0.5.
            double portionOfPage = System.Math.Min(scaleX, scaleY);
            if (portionOfPage < 1)
            {
                canvas.PushTransform(new ScaleTransform(portionOfPage, portionOfPage));
            }
            else
            {
                // An identity transform is pushed when no shrinking is needed, so Render can pop
                // the same number of times either way; pages are never enlarged.
                canvas.PushTransform(new TranslateTransform());
            }
        }
        public bool IsBlank()
        {
            if (Document == null || PageLabels == null) return true;
            // Blank means no label on the page has any inline content or floating objects, while
            // IsEmpty below only checks whether the page has labels at all.
            return
                PageLabels.Find(label =>
                    (label.InlineContent != null && !label.InlineContent.IsEmpty()) ||
                    (label.FloatingObjects != null && !label.FloatingObjects.IsEmpty())
                ) == null;
        }

        public bool IsEmpty()
        {
            return PageLabels == null || PageLabels.IsEmpty();
        }

        protected virtual Transform GetPageMarginsTransform(ICanvas canvas)
        {
            Margins margins = Document.Format.Page.Margins ?? new Margins();
            _log.InfoFormat("GetPageMarginsTransform: Margins->{0}", margins);
            _log.InfoFormat("GetPageMarginsTransform: Offsets->{0}", Offsets);
            bool isPortableThermalFormat = this.FormatUtil.IsPortableThermal(Document.Format);

            double offsetX = margins.Left;
            if ((canvas is GraphicsCanvas) && DoubleSidedGapMedia.IsTwoSidedCabPrinter(Document))
                offsetX = 0;

            double offsetY = margins.Top;

            if (isPortableThermalFormat)
            {
                // Portable thermal formats move left by a fixed amount given in inches and
                // converted to the document unit, and they ignore the top margin.
                offsetX -= this.MeasureUtil.ConvertMeasure(0.063, Document.Format.Unit, Unit.Inches);
                offsetY = 0;
            }

            if (Offsets != null)
            {
                // Caller-supplied Offsets are applied last, on top of the margin and format
                // adjustments.
                offsetX += Offsets.Left;
                offsetY += Offsets.Top;
            }

            _log.InfoFormat("GetPageMarginsTransform: offsetX->{0}", offsetX);
            _log.InfoFormat("GetPageMarginsTransform: offsetY->{0}", offsetY);

            return new TranslateTransform(offsetX, offsetY);
        }

        protected void AdjustMarginsAccordingPhysicalRestrictions(Margins margins)
        {
            PrinterInfo printerInfo = this.PrinterUtil.GetPrinterInfo(Document);
            Margins physicalMargins = this.PrinterUtil.GetPhysicalMargins(printerInfo, Document.Format.Unit);
            margins.Top = System.Math.Abs(margins.Top - physicalMargins.Top);
            margins.Left = System.Math.Abs(margins.Left - physicalMargins.Left);
        }

        protected void RenderDebugGrid(ICanvas canvas)
        {
            SortedDictionary<string, string> debugOptions = PrintDebugUtil.GetDebugOptions(Document);
            bool showHorizontalGrid = PrintDebugUtil.IsPrintPageHGrid(debugOptions);
            bool showVerticalGrid = PrintDebugUtil.IsPrintPageVGrid(debugOptions);
            if (!showHorizontalGrid && !showVerticalGrid)
            {
                return;
            }
            // The grid uses a red dotted pen 0.5 pt wide, converted to document units.
            BrilaRix.Model.LabelNs.Pen pen = new BrilaRix.Model.LabelNs.Pen((float)MeasureUtil.ConvertMeasure(0.5, Document.Format.Unit, "pt"), PenUtil.CreateColor(Colors.Red), PenPattern.Dotted);
            Page page = Document.Format.Page;
            // The grid spans the whole page from its origin because it is drawn before the margins
            // transform is pushed.
            Rect rectangle = new Rect(0, 0, page.Size.Width, page.Size.Height);
            IPen gdiPen = PenUtil.CreatePen(canvas, pen);
            double x = rectangle.X;
            // Lines are spaced 0.05 inch apart in document units; the inclusive comparison also
            // draws a line on the far edge when the page size is an exact multiple of the step.
            double aux = (float)MeasureUtil.ConvertMeasure(0.05, Document.Format.Unit, Unit.Inches);
            if (showVerticalGrid)
            {
                while (x <= rectangle.Width + rectangle.X)
                {
                    canvas.DrawLine(gdiPen, new Point(x, rectangle.Y), new Point(x, rectangle.Height + rectangle.Y));
                    x += aux;
                }
            }
            if (showHorizontalGrid)
            {
                double y = rectangle.Y;
                while (y <= rectangle.Height + rectangle.Y)
                {
                    canvas.DrawLine(gdiPen, new Point(rectangle.X, y), new Point(rectangle.Width + rectangle.X, y));
                    y += aux;
                }
            }
        }
        protected virtual void RenderLabels(ICanvas canvas)
        {
            if (Document.Labels == null || Document.Labels.Count == 0)
            {
                return;
            }

            LabelRenderer labelRenderer = LabelRendererFactory.CreateLabelRenderer(canvas, Document, ScaleFactor, PrintResolution, RenderAsBitmap);

            int columns = Document.Format.Page.Layout.Columns;
            int rows = Document.Format.Page.Layout.Rows;
            Dimensions dimensions = Document.Format.Dimensions;
            bool isDynamicHeight = Document.Format.DynamicHeight;

            double dy = 0;
            double dx;
            bool isCabTwoSidedPrinter = false;
            // The two-sided Cab path is taken only when drawing through GDI.
            isCabTwoSidedPrinter = (canvas is GraphicsCanvas) && DoubleSidedGapMedia.IsTwoSidedCabPrinter(Document);
            DoubleSidedGapMedia doubleSidedGapMedia = new DoubleSidedGapMedia(Document, false);

            for (int row = 0; row < rows; row++)
            {
                int labelPos = row * columns;
                for (int col = 0; col < columns; col++)
                {
                    // Indexes into PageLabels, which holds only this page's labels, not the whole
                    // document.
                    int index = labelPos + col;
                    if (isCabTwoSidedPrinter)
                    {
                        dx = doubleSidedGapMedia.CalculateLabelPosition(col);

                        // In this path, odd columns are treated as reverse sides, replacing the
                        // page-level value set in InitPageLabels, and the last column's value
                        // stays in place after the loop.
                        BackSidePage = col % 2 > 0;
                        if (DoubleSidedGapMedia.IsContinuousHeatShrink(Document))
                        {
                            if (BackSidePage)
                                dx -= 0.05;
                        }
                        else if (DoubleSidedGapMedia.IsContinuousCabPrinter(Document))
                        {
                            dx += 0.06;
                        }
                    }
                    else
                    {
                        // Example: with a repeat width of 5, column 2 starts at x = 10.
                        dx = col * dimensions.Repeat.Width;
                    }

                    if (index >= PageLabels.Count)
                    {
                        // Ends only the current row; later rows still advance dy, but their
                        // indices are even larger, so nothing more is drawn.
                        break;
                    }

                    RenderLabelAtPosition(canvas, dx, dy, labelRenderer, index);
                }

                // With dynamic height a row is as tall as its first label when that label has a
                // nonzero height; otherwise the fixed repeat height is used.
                if (isDynamicHeight && labelPos < PageLabels.Count && PageLabels[labelPos] != null && PageLabels[labelPos].Height.GetValueOrDefault() != 0)
                {
                    dy += PageLabels[labelPos].Height.GetValueOrDefault();
                }
                else
                {
                    dy += dimensions.Repeat.Height;
                }
            }
        }

        protected virtual void RenderLabelAtPosition(ICanvas canvas, double x, double y, LabelRenderer renderer, int index)
        {
            // Transforms are pushed in list order and popped in equal number, so each label is
            // drawn in its own coordinate frame and leaves the canvas stack unchanged.
            List<Transform> labeltransformations = GetLabelTransformations(x, y);
            foreach (Transform transform in labeltransformations)
            {
                canvas.PushTransform(transform);
            }

            renderer.RenderLabel(PageLabels[index]);

            foreach (Transform transform in labeltransformations)
            {
                canvas.Pop();
            }
        }
        protected List<Transform> GetLabelTransformations(double x, double y)
        {
            List<Transform> transformations = new List<Transform>();

            if (BackSidePage)
            {
                if (DoubleSidedGapMedia.IsTwoSidedCabPrinter(Document))
                {
                    transformations.Add(new TranslateTransform(x, y));
                }
                else
                {
                    double marginLeft = Document.Format.Page.Margins != null ? Document.Format.Page.Margins.Left : 0;
                    // Mirrors the column position for a reverse side: page 21 wide, left margin 1,
                    // x = 0 and label width 6 give 21 - 2 - 0 - 6 = 13, so the first column lands
                    // on the right.
                    double horizontalTranslate = Document.Format.Page.Size.Width - marginLeft * 2 - x - Document.Format.Dimensions.Label.Width;
                    transformations.Add(new TranslateTransform(horizontalTranslate, y));
                }

                if (Document.InvertedPrint)
                {
                    // Pushed after the translation, so the label content turns 180 degrees about
                    // its own centre before it is moved into place.
                    transformations.Add(new RotateTransform(180, Document.Format.Dimensions.Label.Width / 2, Document.Format.Dimensions.Label.Height / 2));
                }
            }
            else
            {
                transformations.Add(new TranslateTransform(x, y));
            }

            return transformations;
        }

        /// <summary>
        /// Used by GetPageMarginsTransform to trace the margins, offsets and final translation.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(DocPageRenderer));
    }
}
