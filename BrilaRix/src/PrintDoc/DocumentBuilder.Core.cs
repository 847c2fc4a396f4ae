/*
 * Prepares a working copy of a label document and prints it, either through GDI page by page or as
 * an XPS fixed document for preview. Init runs once and fixes the order of label preparation:
 * adjust the portable page, fill blank back sides, trim to the requested label span, multiply
 * copies, pad before the start cell, then handle continuous media. Continuous handling may split
 * the labels into one document per label (ContiniousDocs) or install a delegate that resizes the
 * page for each label. Print then builds printer commands and feeds a DocumentPrinter through a
 * drawing delegate. GetFixedDocument writes a lazy paginator into a temporary XPS package that
 * Dispose unregisters and closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Gdi.WinForms;
using BrilaRix.PrintDoc.Printer;
using BrilaRix.PrintDoc.Printer.Cab;
using BrilaRix.PrintDoc.Renderers;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.PrintDoc.Xps;
using BrilaRix.Runtime.Logging.Impl;
using BrilaRix.Runtime.Serialization;
using Package = System.IO.Packaging.Package;
using Label = BrilaRix.Model.Label;
using Size = BrilaRix.Model.Size;
using Style = BrilaRix.Model.Style;
using Page = BrilaRix.Model.Page;
using Group = BrilaRix.Model.DocumentNs.Group;
using Graphics = System.Drawing.Graphics;
using Bitmap = System.Drawing.Bitmap;
using Rectangle = System.Drawing.Rectangle;
using GraphicsUnit = System.Drawing.GraphicsUnit;

namespace BrilaRix.PrintDoc
{
    public partial class DocumentBuilder : IDisposable
    {
        private static readonly log4net.ILog AnotarLogger = log4net.LogManager.GetLogger(typeof (DocumentBuilder));

        protected DocumentUtil DocumentUtil = DocumentUtil.GetInstance();
        protected HsvColorUtil HsvColorUtil = HsvColorUtil.GetInstance();
        protected PenUtil PenUtil = PenUtil.GetInstance();

        protected bool Initialized;
        protected FilePrintDocLogger PrintLogger = FilePrintDocLogger.Instance();

        protected MeasureUtil _measureUtil = MeasureUtil.GetInstance();

        protected Document _document;
        /// <summary>
        /// One single-label document per page, built by SplitDocument. When this list is non-empty,
        /// GetDocument, CreateDocPage and Print use it instead of _document.
        /// </summary>
        protected List<Document> ContiniousDocs;

        /// <summary>
        /// Comma-separated page ranges such as "1-3,5". GetRanges parses it, and a null value means
        /// every page.
        /// </summary>
        protected string _pagesRange;
        protected IDocumentPaginatorSource _docPaginator;
        protected string _printerName;
        /// <summary>
        /// Printer offsets, first taken from PrinterUtil for the source document. BuildPrintCommand
        /// may replace them with the command builder's margins, and page-height calculations and
        /// renderers read them.
        /// </summary>
        protected Margins Offsets;

        protected BrilaRixSerializer serializer = new BrilaRixSerializer();
        protected XpsPrint XpsPrint = new XpsPrint();
        /// <summary>
        /// Set only by the single-page continuous path in HandleContinuousTape. PrintInternalGdi
        /// hands it to DocumentPrinter so the page length can be recalculated for each label.
        /// </summary>
        protected DocumentPrinter<object>.ResetDevmodeDelegate ResetDevmodeDelegate;

        /// <summary>
        /// The XPS package, document, temp file path and PackageStore URI are created together in
        /// ConvertToXps and released together in InternalDispose.
        /// </summary>
        private Package _xpsPackage;
        private XpsDocument _xpsDocument;
        private string _xpsFile;
        private Uri _xpsUri;
        /// <summary>
        /// Set by InitPrintAsImage to the page height needed for the tallest label.
        /// CreateCompatibleBitmap uses it as the bitmap height so one buffer fits any label.
        /// </summary>
        protected float? ImageBufferMaxHeight;
        protected PrinterUtil PrinterUtil = PrinterUtil.GetInstance();
        /// <summary>
        /// Used by GetPrinterDpi when the print ticket carries no page resolution.
        /// </summary>
        protected int DefaultResolution = 600;

        protected FormatUtil FormatUtil = FormatUtil.GetInstance();
        protected FormatUtils FormatUtils = FormatUtils.GetInstance();
        protected PrintCommandBuilderFactory CommandBuilderFactory = PrintCommandBuilderFactory.GetInstance();
        protected TempFileUtil TempFileUtil = TempFileUtil.GetInstance();
        protected PrintDebugUtil PrintDebugUtil = PrintDebugUtil.GetInstance();
        /// <summary>
        /// Default context for BuildPrintCommand, so every call without an explicit context shares
        /// this dictionary.
        /// </summary>
        protected Dictionary<string, object> BuildCommandContext = new Dictionary<string, object>();

        /// <summary>
        /// Fallback resolution used by the renderers when the print ticket has no X or Y value. A
        /// device-mode resolution of 180 or 360 maps to 300 and any other value maps to 600. For
        /// example, 360 gives 300 and 203 gives 600.
        /// </summary>
        protected int DefaultResolutionDevMode()
        {
            int resolution = 0;
            double W = PrinterUtil.MpGetResolution(PrinterInfo.DevMode);
            if (W == 180 || W == 360)
            {
                resolution = 300;
            }
            else
            {
                resolution = 600;
            }
            return resolution;
        }

        public bool SetupPrinterPreferensesBeforePrinting { get; set; }

        public virtual PrinterInfo PrinterInfo { get; set; }
        public Document Document => _document;

        public int StartRow { get; set; }

        public int StartColumn { get; set; }

        public int? PrintFromLabel { get; set; }

        public int? PrintToLabel { get; set; }

        public Action<string> ReportError { get; set; }

        public bool Collation { get; set; }
        
        public int NumberOfCopies { get; set; }
        

        public bool PrintAsImage { get; set; }

        /// <summary>
        /// Setting a range drops the cached paginator, so the next GetFixedDocument call rebuilds
        /// the pages with the new filter.
        /// </summary>
        public string PagesRange
        {
            get => _pagesRange;
            set
            {
                _pagesRange = value;
                _docPaginator = null; //we need to regenerate the document
            }
        }

        /// <summary>
        /// Number of empty cells placed before the first label, counted row by row from the 1-based
        /// StartRow and StartColumn. With 3 columns, StartRow 2 and StartColumn 3, this gives 1*3+2
        /// = 5. The defaults of 1 and 1 give 0.
        /// </summary>
        public int Paddings
        {
            get
            {
                if (Document == null)
                {
                    return 0;
                }

                var layout = Document.Format.Page.Layout;
                int row = StartRow - 1;
                int column = StartColumn - 1;
                return row*layout.Columns + column;
            }
        }

        /// <summary>
        /// Source of labels for the renderers. When it is null, Handle2SidedTransformations fills
        /// missing back-side labels, and the GDI page loop is limited only by page count.
        /// </summary>
        public ILabelsSupplier LabelsSupplier { get; set; }

        /// <summary>
        /// Starting at row 1 and column 1 makes Paddings zero, and one copy makes CreateCopies do
        /// nothing.
        /// </summary>
        protected DocumentBuilder()
        {
            StartRow = StartColumn = 1;
            NumberOfCopies = 1;
        }

        /// <summary>
        /// Offsets are read from the document as passed in. _document is the copy produced by
        /// DocumentUtil, and later steps change its format and label list in place.
        /// </summary>
        public DocumentBuilder(Document document, PrintTicket printTicket, string printerName) : this()
        {
            
            PrintAsImage = false;
            PrinterInfo = new PrinterInfo(printerName, printTicket);
            _printerName = printerName;
            Offsets = PrinterUtil.GetPrintOffsets(document);
            _document = DocumentUtil.CloneWithoutLabels(document);
            SetupPrinterPreferensesBeforePrinting = false;

        }

        /// <summary>
        /// The Initialized guard makes this a one-time step, because every step below changes
        /// _document. Order matters here. Trimming runs before copying so only the selected span is
        /// multiplied. Padding runs after copying so the empty cells are not duplicated. Continuous
        /// handling runs last because it sizes pages from the final label list.
        /// </summary>
        protected virtual void Init()
        {
            if (Initialized == true)
            {
                return;
            }
            Initialized = true;

            HandlePortable();
            Handle2SidedTransformations();
            RemoveNotPrintableLabels();
            CreateCopies();
            PrepareStartingCell();
            HandleContinuousTape(ShouldPrintContinuousAsSinglePage());
        }

        /// <summary>
        /// Epson MP drivers and EPDI printers print continuous media as one page whose height is
        /// reset for each label, rather than as split documents.
        /// </summary>
        protected bool ShouldPrintContinuousAsSinglePage()
        {
            return PrinterUtil.IsMpEpsonDriver(PrinterInfo.DevMode) || PrinterUtil.IsEpdiPrinter(PrinterInfo.PrinterName);
        }

        /// <summary>
        /// Applies only to portable thermal formats. The width is raised to at least the value
        /// MeasureUtil returns for 1 between the format unit and millimetres. The top and bottom
        /// margins are subtracted from the height, so a 50-high page with margins 2 and 3 becomes
        /// 45.
        /// </summary>
        protected void HandlePortable()
        {
            var format = Document.Format;
            Page page = format.Page;
            bool isPortableThermal = FormatUtil.IsPortableThermal(format);
            var width = page.Size.Width;
            var height = page.Size.Height;

            if (isPortableThermal)
            {
                double ml = _measureUtil.ConvertMeasure(1, _document.Format.Unit, Unit.Millimeters);
                width = (float)Math.Max(width, ml);
                height -= (page.Margins.Bottom + page.Margins.Top);
                
                page.Size.Width = width;
                page.Size.Height = height;
            }
            
            
        }

        /// <summary>
        /// Without a context argument, the shared BuildCommandContext is used. PrintContinious
        /// passes its own dictionary, which it reuses across its pages.
        /// </summary>
        protected void BuildPrintCommand(Document document, Dictionary<string, object> context = null)
        {
            if (context == null)
            {
                context = BuildCommandContext;
            }

            var printerInfo = PrinterInfo;
            // The builder gets a clone of the page size so it cannot alter the format. GetMargins
            // may replace Offsets for all later rendering. If no builder exists, or the built
            // command does not say the processor should skip the page size, PrinterUtil sets the
            // page size directly.
            var commandBuilder = CreatePrintCommandBuilder(printerInfo);
            var applied = false;

            if (commandBuilder != null)
            {
                var isPageRotated = PrinterUtil.IsPageRotated(printerInfo.DevMode);
                var page = document.Format.Page;

                commandBuilder.SetDpi(GetPrinterDpi());
                commandBuilder.SetYOffset(Offsets.Top);
                commandBuilder.SetXOffset(Offsets.Left);
                commandBuilder.SetGap(document.Format.Gap);
                commandBuilder.SetUnits(document.Format.Unit);
                commandBuilder.SetPageRotated(isPageRotated);
                commandBuilder.SetFormatName(document.Format.Name);
                commandBuilder.SetMediaType(document.Format.MediaType);
                commandBuilder.SetCutType(document.Format.CutType);
                commandBuilder.SetPageSize(page.Size.Clone());
                commandBuilder.SetContext(context);

                var printCommand = commandBuilder.Build();
                Offsets = commandBuilder.GetMargins() ?? Offsets;
                printCommand.Apply(printerInfo);
                applied = printCommand.ProcessorShouldNotSetPageSize();
            }

            if (!applied)
            {
                PrinterUtil.SetPageSize(printerInfo, GetFormatsPageSize(document.Format, document),
                    FormatUtil.IsContinuousTape(document.Format), document.Format.Unit);
            }
        }

        /// <summary>
        /// Returns the ticket's X resolution. It returns 600 when the resolution is absent and 0
        /// when X itself is null.
        /// </summary>
        protected virtual int GetPrinterDpi()
        {
            var printTicket = PrinterInfo.PrintTicket;
            if (printTicket.PageResolution == null)
            {
                return DefaultResolution;
            }
            return printTicket.PageResolution.X.GetValueOrDefault();
        }

        protected virtual IPrintCommandBuilder CreatePrintCommandBuilder(PrinterInfo printerInfo)
        {
            return CommandBuilderFactory.CreateBuilder(printerInfo);
        }

        /// <summary>
        /// Two-sided CAB gap media uses the size computed by DoubleSidedGapMedia. Other formats get
        /// a clone of the page size so callers cannot change the format through it.
        /// </summary>
        protected Size GetFormatsPageSize(Format format, Document document)
        {
            if (DoubleSidedGapMedia.IsTwoSidedCabPrinter(Document) && !DoubleSidedGapMedia.IsContinuousHeatShrink(_document))
            {
                DoubleSidedGapMedia media = new DoubleSidedGapMedia(document, true);
                return media.CabPrinterSize(format);
            }

            return format.Page.Size.Clone();
        }

        /// <summary>
        /// Resizes the page for continuous media, or splits it into per-label pages. The &amp;&amp;
        /// terms bind before ||, so the method exits in three cases. The first is when the format
        /// is not continuous tape, continuous heat-shrink or MP self-laminating. The second is gap
        /// heat-shrink. The third is two-sided printing that is not on a two-sided CAB printer with
        /// continuous heat-shrink.
        /// </summary>
        protected void HandleContinuousTape(bool continuousAsSingleDocument)
        {
            var format = _document.Format;

            if (!FormatUtil.IsContinuousTape(format) &&
                !FormatUtil.IsContinuousHeatShrink(format) && 
                !IsMpSelfLaminating(format) ||
                FormatUtil.IsGapHeatShrink(format) ||
                (_document.TwoSidedPrint && (!DoubleSidedGapMedia.IsTwoSidedCabPrinter(PrinterInfo)
                                             || !DoubleSidedGapMedia.IsContinuousHeatShrink(_document))))
            {
                return;
            }

            bool restrictMinimalPageLength = RestrictMinimalPageLength();
            // The original page height is captured before any change, so the Epson minimum-length
            // rule can restore it later.
            var minPageSize = format.Page.Size.Height;
            var size = format.Page.Size;
            var layout = format.Page.Layout;

            // Two-sided CAB with continuous heat-shrink replaces the whole working document with
            // the result of LoadDocumentTwoSided.
            if (DoubleSidedGapMedia.IsTwoSidedCabPrinter(Document) && DoubleSidedGapMedia.IsContinuousHeatShrink(_document))
            {
                _document = LoadDocumentTwoSided();
                
            }
            else
            {
                // For a fixed height, the page becomes repeat height times rows, for example 20 ×
                // 3 = 60. On CAB printers the repeat height itself is first increased by a 1/16
                // conversion, which changes the format's stored repeat value.
                if (!format.DynamicHeight)
                {
                    var repeat = format.Dimensions.Repeat;
                    if (DoubleSidedGapMedia.IsCabPrinter(PrinterInfo))
                    {
                        repeat.Height += (float) _measureUtil.ConvertMeasure(1/16.0, format.Unit, Unit.Millimeters);
                    }

                    if (!_document.TwoSidedPrint)
                    {
                        size.Height = repeat.Height*layout.Rows;
                    }
                }
                else if (!continuousAsSingleDocument)
                {
                    ContiniousDocs = SplitDocument();
                    _document.Format.Page = ContiniousDocs[0].Format.Page;
                }
                else
                {
                    // Dynamic height printed as a single page: the page is sized first for the
                    // tallest label to set the bitmap buffer, then for the supplier's current
                    // label.
                    InitPrintAsImage();
                    CalculatePageHeightForAllLabels(Document.Format, new[] {LabelsSupplier.CurrentLabel()});

                    // When DocumentPrinter invokes this delegate, it resizes the page to the
                    // supplier's current label and re-applies the minimum length. It then rebuilds
                    // the printer command with the shared context, so the device mode carries the
                    // new page length.
                    ResetDevmodeDelegate = (devmode, page, context) =>
                                           {
                                               CalculatePageHeightForAllLabels(Document.Format,
                                                   new[] {LabelsSupplier.CurrentLabel()});

                                               if (restrictMinimalPageLength && format.Page.Size.Height < minPageSize)
                                               {
                                                   format.Page.Size.Height = minPageSize;
                                               }
                                               BuildPrintCommand(Document, null);
                                           };
                }
            }
            // The minimum-length rule also covers the fixed-height and split paths. A page shorter
            // than the original height is extended back to it.
            if (restrictMinimalPageLength && format.Page.Size.Height < minPageSize)
            {
                format.Page.Size.Height = minPageSize;
            }
        }

        /// <summary>
        /// True only for an Epson MP driver combined with a media type named exactly
        /// "Self-Laminating".
        /// </summary>
        protected virtual bool IsMpSelfLaminating(Format format)
        {
            return PrinterUtil.GetInstance().IsMpEpsonDriver(PrinterInfo.DevMode) && "Self-Laminating".Equals(format.MediaType.Name);
        }

        /// <summary>
        /// Finds the label with the greatest height. Lifted nullable comparison is false when
        /// either height is null, so a label with no height never replaces the current pick. The
        /// page is sized for that label alone, and the result is kept as the bitmap buffer height.
        /// With no labels, the current page height is kept.
        /// </summary>
        protected void InitPrintAsImage()
        {
            Label shrinkedLabel = null;
            foreach (var label in Document.Labels)
            {
                if (shrinkedLabel == null || shrinkedLabel.Height < label.Height)
                {
                    shrinkedLabel = label;
                }
            }

            if (shrinkedLabel != null)
            {
                CalculatePageHeightForAllLabels(Document.Format, new[] {shrinkedLabel});
            }

            ImageBufferMaxHeight = Document.Format.Page.Size.Height;
        }

        /// <summary>
        /// Page height is the sum of label heights (a null height counts as 0), plus the top and
        /// bottom margins, plus the top offset. Labels of 30 and 25 with margins 2 and 2 and a top
        /// offset of 1 give 60.
        /// </summary>
        protected void CalculatePageHeightForAllLabels(Format format, ICollection<Label> labels)
        {
            float pageHeight = labels.Aggregate(0f, (x, y) => x + y.Height.GetValueOrDefault());
            if (format.Page.Margins != null)
            {
                pageHeight += format.Page.Margins.Top + format.Page.Margins.Bottom;
            }

            if (Offsets != null)
            {
                pageHeight += Offsets.Top;
            }


            format.Page.Size.Height = pageHeight;
        }

        /// <summary>
        /// Drains the supplier one label at a time and builds one single-row document per label.
        /// The labels are cleared before cloning so each clone starts without the full list. The
        /// first page keeps the top margin and the last keeps the bottom margin, while inner pages
        /// have those margins set to 0. Afterwards the labels are restored and the supplier is
        /// replaced by a ListSupplier over them, so rendering can read them again.
        /// </summary>
        protected List<Document> SplitDocument()
        {
            List<Document> documents = new List<Document>();
            List<Label> labels = new List<Label>();
            _document.Labels = null;
            var restrictMinimalPageLength = RestrictMinimalPageLength();
            int size = 0;
            while (LabelsSupplier.HasMore())
            {
                var label = LabelsSupplier.GetLabels(1)[0];
                labels.Add(label);
                Document n = DocumentUtil.Clone(_document);
                Format format = n.Format;
                Size pageSize = format.Page.Size;
                format.Page.Layout.Rows = 1;

                var pageHeight = pageSize.Height;

                var size1 = format.Dimensions.Label;
                // A label with zero or no height falls back to the format's label dimension
                // height.
                pageSize.Height = label.Height.GetValueOrDefault() != 0 ? label.Height.GetValueOrDefault() : size1.Height;
                if (format.Page.Margins != null)
                {
                        if (size == 0)
                        {
                            pageSize.Height += format.Page.Margins.Top;
                        }
                        else
                        {
                            format.Page.Margins.Top = 0;
                        }

                        if (!LabelsSupplier.HasMore())
                        {
                            pageSize.Height += format.Page.Margins.Bottom;
                        }
                        else
                        {
                            format.Page.Margins.Bottom = 0;
                        }
                    }
                format.MediaType = new MediaType() {Name = ""};;
                if (restrictMinimalPageLength && (pageSize.Height < pageHeight))
                {
                    pageSize.Height = pageHeight;
                }

                if (DoubleSidedGapMedia.IsCabPrinter(PrinterInfo))
                {
                    // CAB printers get the same 1/16 conversion added to each page height as the
                    // fixed-height path adds to the repeat height.
                    pageSize.Height += (float)_measureUtil.ConvertMeasure(1 / 16.0, format.Unit, Unit.Millimeters);
                }
                
                n.Labels = new List<Label>(){label};

                documents.Add(n);
                size++;
            }

            _document.Labels = labels;
            LabelsSupplier = new ListSupplier(labels);
            return documents;
        }

        protected bool RestrictMinimalPageLength() => PrinterUtil.IsMpEpsonDriver(PrinterInfo.DevMode);

        /// <summary>
        /// The result is cached until PagesRange is set again. Pages are registered by index after
        /// range filtering and are built only when the paginator asks CreateDocumentPage for them.
        /// The whole set is then written to XPS.
        /// </summary>
        public IDocumentPaginatorSource GetFixedDocument()
        {
            if (_docPaginator != null)
                return _docPaginator;

            Init();
            var fixedDocument = new LazyLoadingDocPaginator()
                                {
                                    PageSource = CreateDocumentPage
                                };
            AddPages(fixedDocument);

            _docPaginator = ConvertToXps(fixedDocument);
            return _docPaginator;
        }
        
        protected bool HasLabels()
        {
            return Document.Labels != null && Document.Labels.Count > 0;
        }
        

        /// <summary>
        /// Expands the label list so the printer receives every copy as separate labels, and then
        /// sets the device copy count to 1. In two-sided mode, the first half of the list holds
        /// fronts and the second half holds backs. Each half is copied on its own so the fronts
        /// stay ahead of the backs. With SameContentPrint, the first half is used for both halves.
        /// </summary>
        protected void CreateCopies()
        {
            if (NumberOfCopies <= 1 || !HasLabels())
            {
                return;
            }

            int copiesToAdd = NumberOfCopies - 1;
            List<Label> oldLabels = Document.Labels;
            List<Label> newLabels;

            if (Document.TwoSidedPrint && Document.SameContentPrint)
            {
                // With 4 labels and 3 copies, half is 2. Each half grows to 6, giving 12 labels in
                // total.
                int half = oldLabels.Count/2;
                newLabels = MakeLabelsCopy(oldLabels.GetRange(0, half), Collation, copiesToAdd);
                newLabels.AddRange(MakeLabelsCopy(oldLabels.GetRange(0, half), Collation, copiesToAdd));
            }
            else if (Document.TwoSidedPrint)
            {
                int half = oldLabels.Count/2;
                newLabels = MakeLabelsCopy(oldLabels.GetRange(0, half), Collation, copiesToAdd);
                newLabels.AddRange(MakeLabelsCopy(oldLabels.GetRange(half, half), Collation, copiesToAdd));
            }
            else
            {
                newLabels = MakeLabelsCopy(oldLabels, Collation, copiesToAdd);
            }

            Document.Labels = newLabels;
            PrinterInfo.DevModeW.CopyCount = 1;
        }

        /// <summary>
        /// Originals stay in place and copies are added as serializer clones, so no copy shares
        /// objects with another. For labels A and B with two copies to add: without collation the
        /// order is A A A B B B, and with collation it is A B A B A B.
        /// </summary>
        protected List<Label> MakeLabelsCopy(List<Label> oldLabels, bool collation, int copiesToAdd)
        {
            var newLabels = new List<Label>();

            if (!collation)
            {
                foreach (var label in oldLabels)
                {
                    newLabels.Add(label);
                    for (int i = 0; i < copiesToAdd; i++)
                    {
                        newLabels.Add(CloneObject(label));
                    }
                }
            }
            else
            {
                newLabels.AddRange(oldLabels);
                for (int i = 0; i < copiesToAdd; i++)
                {
                    newLabels.AddRange(oldLabels.Select(CloneObject));
                }
            }

            return newLabels;
        }

        /// <summary>
        /// Deep copy by a serialize and deserialize round trip through BrilaRixSerializer.
        /// </summary>
        protected T CloneObject<T>(T obj)
        {
            string serializedLabel = serializer.Serialize(obj);
            return serializer.Deserialize<T>(serializedLabel);
        }

        /// <summary>
        /// With split documents, the page number selects the document and rendering starts at label
        /// index 0. Otherwise the main document is used, and the page number is passed on as the
        /// starting index for the renderer.
        /// </summary>
        protected Document GetDocument(int pageNumber, out int startFrom)
        {
            if (ContiniousDocs != null && ContiniousDocs.Count > 0)
            {
                startFrom = 0;
                return ContiniousDocs [pageNumber];
            }
            startFrom = pageNumber;
            return Document;
        }

        /// <summary>
        /// The page size is converted to WPF units by MeasureUtil. Measure and Arrange run on the
        /// canvas so its layout is complete before the paginator returns the page.
        /// </summary>
        protected DocumentPage CreateDocumentPage(int pageNumber)
        {
            int startFrom;
            var format = GetDocument(pageNumber, out startFrom).Format;

            double width = format.Page.Size.Width;
            double length = format.Page.Size.Height;
    
            System.Windows.Size size = new System.Windows.Size()
                            {
                                Width = (double) _measureUtil.GetMeasureInWpfPt(width, format),
                                Height = (double) _measureUtil.GetMeasureInWpfPt(length, format)
                            }; // page size in pixels

            Rect rect = new Rect(size);

            var docPage = CreateDocPage(pageNumber);
            docPage.Width = size.Width;
            docPage.Height = size.Height;
            
            Canvas canvas = new Canvas
                            {
                                Children = { docPage },
                                Width = size.Width,
                                Height = size.Height
                            };

            canvas.Measure(size);
            canvas.Arrange(rect);

            // return the page
            return new DocumentPage(canvas, size, rect, rect);
        }

        


        /// <summary>
        /// Errors are not rethrown. They are traced, logged, and passed to ReportError when it is
        /// set.
        /// </summary>
        public void Print()
        {
            try
            {
                Init();
                var document = Document;
                // Counted after Init, so the logged count includes copies and padding cells.
                var initialLabelCount = document.Labels.Count;
                var jobName = Document.Name;
                DoubleSidedGapMedia media = new DoubleSidedGapMedia(document, true);

                // Split continuous documents are each sent as their own job. Otherwise one printer
                // command is built for the whole document before choosing between CAB, manual
                // two-sided and plain printing.
                if (ContiniousDocs != null && ContiniousDocs.Count > 0)
                {
                    PrintContinious(jobName);
                }
                else
                {
                    BuildPrintCommand(Document);

                    if (DoubleSidedGapMedia.IsTwoSidedCabPrinter(document))
                    {
                        // For two-sided CAB output that is not continuous heat-shrink, the
                        // layout's column count is doubled. The page count then comes from
                        // DoubleSidedGapMedia rather than GetPageCount.
                        if (document.TwoSidedPrint && !DoubleSidedGapMedia.IsContinuousHeatShrink(document))
                        {
                            Document.Format.Page.Layout.Columns *= 2;
                        }

                        int pageCountCab = media.GetPageCountCab(Document.Labels.Count);
                        PrintInternalGdi(jobName, 0, pageCountCab);
                    }
                    else if (document.TwoSidedPrint)
                    {
                        PrintTwoSided(jobName);
                    }
                    else
                    {
                        CreatePrintJob(jobName);
                    }
                }

                PrintLogger.OnPrinting(document, initialLabelCount);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error->" + ex);
                AnotarLogger.ErrorFormat("Method: 'Void Print()'. Line: ~820. " + "Unable print document \n {0}", ex);
                if (ReportError != null)
                {
                    Trace.WriteLine("Reporting error...");
                    ReportError(string.Format("{0}\nPrint cannot be performed.", ex.Message));
                }
            }
        }

        /// <summary>
        /// A negative startFrom means the whole document: printing starts at page 0 with
        /// GetPageCount pages.
        /// </summary>
        protected void CreatePrintJob(string docName, int startFrom = -1, int pageCount = 0)
        {
            
                if (startFrom < 0)
                {
                    pageCount = GetPageCount();
                    startFrom = 0;
                }
                PrintInternalGdi(docName, startFrom, pageCount);
            
        }

        /// <summary>
        /// GetDocument resolves the document for the starting page, and for split documents resets
        /// startFrom to 0. The page delegate captures startFrom and increments it on each call, so
        /// each page renders from the next index.
        /// </summary>
        private void PrintInternalGdi(string docName, int startFrom, int pageCount)
        {
            var document = GetDocument(startFrom, out startFrom);
            int pageNumber = 0;
            PrinterInfo printerInfo = PrinterInfo;
            PrintTicket printTicket = PrinterInfo.PrintTicket;
            DocumentPrinter<object>.DrawPageDelegate pageDelegate = (graphics, page, context) =>
                {
                    graphics.Clear(System.Drawing.Color.White);

                    var canvas = CreateCanvas(document, graphics);

                    var rendered = new DocPageRenderer
                    {
                        LabelsSupplier = LabelsSupplier,
                    };
                    if (printTicket != null)
                    {
                        var resolution = printTicket.PageResolution;
                    
                        rendered.Offsets = Offsets;
                        rendered.PrintResolution = new System.Windows.Size(resolution?.X ?? DefaultResolutionDevMode(),
                            resolution?.Y ?? DefaultResolutionDevMode());
                    }
                    rendered.Init(document, startFrom++);
                    pageNumber++;
                    rendered.Render(canvas);
                    // Printing continues while the supplier has labels, or no supplier exists, and
                    // fewer than pageCount pages have been drawn. With pageCount 3, the third call
                    // returns false.
                    return (LabelsSupplier == null || LabelsSupplier.HasMore()) && (pageNumber < pageCount);
                };

            // The printer is disposed when printing ends. When PrintAsImage is set, drawing goes
            // through a file-backed bitmap sized by CreateCompatibleBitmap.
            using (var printer = new DocumentPrinter<object>
                                  {
                                      PrinterName = _printerName,
                                      DevMode = printerInfo.DevMode,
                                      DrawPage = pageDelegate,
                                      PrintJobName = docName
                                  })
            {
                if (PrintAsImage)
                {
                    printer.RenderingBitmap = CreateCompatibleBitmap(Document);
                }

                if (ResetDevmodeDelegate != null)
                {
                    printer.ResetDevmode = ResetDevmodeDelegate;
                }

                printer.Print();
            }
        }

        /// <summary>
        /// Grayscale and inversion follow the format's printer type. Black text is forced when
        /// FormatUtil reports a Dalneto printer, and debug options can turn clipping off.
        /// </summary>
        private GraphicsCanvas CreateCanvas(Document document, Graphics graphics)
        {
            var debugOptions = PrintDebugUtil.GetDebugOptions(document);
            var canvas = new GraphicsCanvas(graphics)
            {
                GrayScale = ShouldGrayScale(document.Format),
                Inverse = ShouldInverse(Document.Format),
                EnforceTextColorBlack = FormatUtil.IsDalnetoPrinter(document.Format),
                ClippingDisabled = PrintDebugUtil.IsClippingOff(debugOptions),
            };
            return canvas;
        }

        /// <summary>
        /// Page units are set to inches and the transform is scaled by 1/dpi, so one bitmap pixel
        /// maps to one pixel of output at the bitmap's resolution. Bitmaps taller than 100 pixels
        /// are drawn in ten strips, and any remainder is drawn last. For a height of 1005, the
        /// strips are 100 rows each, covering 1000 rows, and the remaining 5 rows are drawn last.
        /// </summary>
        protected void DrawImage(Graphics g, Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;

            int y = 0;
            float dx = bitmap.HorizontalResolution;

            g.PageUnit = GraphicsUnit.Inch;

            using (var inchTransform = new System.Drawing.Drawing2D.Matrix(1/dx, 0, 0, 1/dx, 0, 0))
            {
                g.MultiplyTransform(inchTransform);
            }

            if (height > 100)
            {
                int stripHeight = height / 10;

                for (int strip = 0; strip < 10; strip++)
                {
                    g.DrawImage(bitmap
                                , new Rectangle(0, y, width, stripHeight)
                                , new Rectangle(0, y, width, stripHeight)
                                , GraphicsUnit.Pixel);
                    y += stripHeight;
                }
            }
          
            if (y < height)
            {
                g.DrawImage(bitmap
                            , new Rectangle(0, y, width, height - y)
                            , new Rectangle(0, y, width, height - y)
                            , GraphicsUnit.Pixel);
            }
        }
        

        /// <summary>
        /// Builds a 16-bit RGB565 bitmap whose pixels live in a temp-file mapping created by
        /// GdiFunctions. The returned BitmapInfo keeps the bitmap, the GDI handle and the file
        /// together.
        /// </summary>
        protected BitmapInfo CreateCompatibleBitmap(Document document)
        {
            var tempFile = TempFileUtil.CreateTempFile("print-img", ".bin");
            var size = document.Format.Page.Size.Clone();
            if (DoubleSidedGapMedia.IsTwoSidedCabPrinter(PrinterInfo))
            {
                DoubleSidedGapMedia media = new DoubleSidedGapMedia(document, true);
                size = media.CabPrinterSize(document.Format);
            }

            // When InitPrintAsImage has run, its stored height replaces the page height.
            if (ImageBufferMaxHeight != null)
            {
                size.Height = ImageBufferMaxHeight.Value;
            }

            // Resolution comes from the ticket's X value, or 180 when the ticket has none.
            var resolution = PrinterInfo.PrintTicket.PageResolution;
            int dpi = 180;
            if (resolution != null)
            {
                dpi = resolution.X ?? 180;
            }

            int widthInPixels = (int) Math.Ceiling(MeasureUtil.GetInstance().ConvertMeasure(size.Width, Unit.Millimeters, document.Format.Unit)*dpi);
            int heightInPixels = (int) Math.Ceiling(MeasureUtil.GetInstance().ConvertMeasure(size.Height, Unit.Millimeters, document.Format.Unit) * dpi);
            // At 2 bytes per pixel, rows are rounded up to a multiple of 4 bytes. A width of 101
            // pixels needs 202 bytes, which rounds to 204. The mapped bitmap is created 102 pixels
            // wide (stride/2), so its rows match the stride given to Bitmap.
            int stride = 4 * ((widthInPixels * 2 + 3) / 4);

            var hBitmap = GdiFunctions.CreateFileMappedBitmap(tempFile, stride / 2, heightInPixels, dpi);

            if (IntPtr.Zero.Equals(hBitmap))
            {
                // A zero handle means the mapping failed, and printing stops with this exception.
                throw new InvalidOperationException("Unable allocate memory for the bitmap");
            }

            
            System.IntPtr bitmapPointer = GdiFunctions.GetBitmapDataBits(hBitmap);
            var bitmap = new Bitmap(widthInPixels, heightInPixels, stride, System.Drawing.Imaging.PixelFormat.Format16bppRgb565,
                                    bitmapPointer);
            bitmap.SetResolution(dpi, dpi);

            return new BitmapInfo(bitmap, hBitmap, tempFile);
        }



        /// <summary>
        /// True for the four thermal printer type names and false for all other types.
        /// </summary>
        protected bool ShouldGrayScale(Format format)
        {
            var type = format.PrinterType.Name;
            if (type == "Thermal" || type == "Portable Thermal" || type == "Thermal (Continuous Tape)"
                || type == "Two-Sided Thermal Printer")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For thermal and MP printer types, colors are inverted when the label color is darker
        /// than the font color, as with white text on a black label. Other types are never
        /// inverted.
        /// </summary>
        protected bool ShouldInverse(Format format)
        {
            var type = format.PrinterType.Name;
            switch (type)
            {
                case "Thermal":
                case "Portable Thermal":
                case "Thermal (Continuous Tape)":
                case "Two-Sided Thermal Printer":
                case "MP100":
                case "MP200":
                case "MP300":
                    var fontColor = format.Decoration.Font.Color;
                    var labelColor = format.Decoration.LabelColor;

                    var fontWpfColour = PenUtil.CreateColor(fontColor);
                    var labelWpfColour = PenUtil.CreateColor(labelColor);
                    return GetBrightness(labelWpfColour) < GetBrightness(fontWpfColour);
            }
            return false;
        }

        /// <summary>
        /// Weighted brightness: the square root of the weighted sum of squared channels, ranging
        /// from 0 for black to 255 for white.
        /// </summary>
        protected double GetBrightness(Color c)
        {
            return Math.Sqrt(
            c.R * c.R * .299 +
            c.G * c.G * .587 +
            c.B * c.B * .114);
        }

        /// <summary>
        /// Squared distance from full saturation and full value. A fully saturated, full-value
        /// color gives 0.
        /// </summary>
        protected double GetDistance(Hsv h)
        {
            return (1 - h.v) * (1 - h.v) + (1 - h.s) * (1 - h.s);
        }

        /// <summary>
        /// One shared context serves all pages. Offsets are captured once because each
        /// BuildPrintCommand call may overwrite them with the builder's margins.
        /// </summary>
        protected virtual void PrintContinious(string docName)
        {
            var buildCommandContext = new Dictionary<string, object>();
            var offsets = Offsets;
            for (int pos = 0; pos < ContiniousDocs.Count; pos++)
            {
                Document virtualDoc = ContiniousDocs[pos];
                // restore the offsets to their initial value
                Offsets = offsets;
                // rebuild the printer commands for every page
                BuildPrintCommand(virtualDoc, buildCommandContext);
                // print a single document
                CreatePrintJob(docName + "-" + pos, pos, 1);
            }
        }

        /// <summary>
        /// The first half of the pages prints first, then the user is asked to confirm before the
        /// second half. An odd count of 5 prints 2 pages, then 3. Cancelling the dialog skips the
        /// second half.
        /// </summary>
        protected virtual void PrintTwoSided(string docName)
        {
            var pageCount = GetPageCount();
            // print first half
            PrintInternalGdi(docName, 0, pageCount/2);
            // Show an alert
            var result = MessageBox.Show(BrilaRix.Resources.Localization.Controls.Resources.TwoSidedPrintingAligmentDialogText,
                                         BrilaRix.Resources.Localization.Controls.Resources.TwoSidedPrintingAligmentDialogTitle, MessageBoxButton.OKCancel,
                                         MessageBoxImage.Asterisk);
            // print second half
            if (MessageBoxResult.OK.Equals(result))
            {
                if (LabelsSupplier != null)
                {
                    LabelsSupplier.GetLabels(0);
                }
                PrintInternalGdi(docName, pageCount/2, pageCount - pageCount/2);
            }
        }

        /// <summary>
        /// Pairs the stored printer name with the given ticket.
        /// </summary>
        protected PrinterInfo CreatePrinterInfo(PrintTicket printTicket)
        {

            return new PrinterInfo(_printerName, printTicket);
        }

        /// <summary>
        /// Only when no supplier exists, each null label is replaced by a clone of the label half
        /// the list earlier. With 6 labels, a null at index 4 becomes a copy of index 1.
        /// </summary>
        protected void Handle2SidedTransformations()
        {
            if(_document.TwoSidedPrint && LabelsSupplier == null)
            {
                int halfPage = _document.Labels.Count / 2;
                for(int i = 0; i < _document.Labels.Count; i++)
                {
                    if (_document.Labels[i] == null)
                    {
                        _document.Labels[i] = CloneObject(_document.Labels[i - halfPage]);
                    }
                }
            }
        }

        /// <summary>
        /// Appends each group's objects to the labels it covers. Labels are selected first by the
        /// group's contiguous range and then by its explicit index list. Nothing happens when
        /// groups or labels are missing.
        /// </summary>
        protected void HandleGroups()
        {
            if (_document.Groups == null || _document.Labels == null)
            {
                return;
            }
            _document.Groups.ForEach(group =>
            {
                if (group.Range != null)
                {
                    int startIdx = group.Range.StartIndex;
                    for (int count = 0; count < group.Range.Count; count++)
                    {
                        var label = _document.Labels[startIdx++];
                        SyncLabelWithGroup(label, group);
                    }
                }

                if (group.LabelIdxs != null)
                {
                    foreach (var idx in group.LabelIdxs)
                    {
                        var label = _document.Labels[idx];
                        SyncLabelWithGroup(label, group);
                    }
                }
            });
        }

        /// <summary>
        /// The span is 1-based and inclusive, and both ends must be set. With 10 labels,
        /// PrintFromLabel 3 and PrintToLabel 7, the labels after index 7 are removed first. The
        /// first two are then dropped, leaving labels 3 through 7.
        /// </summary>
        protected void RemoveNotPrintableLabels()
        {
            var startIdx = 0;

            if (PrintFromLabel == null || PrintToLabel == null)
            {
                return;
            }
            //Set last label being printed
            if (PrintToLabel < Document.Labels.Count)
            {
                Document.Labels.RemoveRange(PrintToLabel.Value, Document.Labels.Count - PrintToLabel.Value);
            }
            //Remove previous to the set first label to print
            startIdx = Math.Min(Document.Labels.Count, PrintFromLabel.Value - 1);

            if (startIdx <= 0)
            {
                return;
            }
            Document.Labels.RemoveRange(0, startIdx);
        }
        /// <summary>
        /// Empty labels are put in front of the existing ones so printing starts at the requested
        /// cell. The original label objects are kept in their order.
        /// </summary>
        protected void PrepareStartingCell()
        {
            var paddings = Paddings;
            List<Label> oldLabels = Document.Labels;

            Document.Labels = new List<Label>();

            for (int i = 0; i < paddings; i++)
            {
                Document.Labels.Add(CreateEmpyLabel());
            }

            Document.Labels.AddRange(oldLabels);
        }

        protected Label CreateEmpyLabel()
        {
            return new Label()
            {
               Style = new Style()
            };
        }

        /// <summary>
        /// FloatingObjects is created even when the group has no objects to add.
        /// </summary>
        protected void SyncLabelWithGroup(Label label, Group group)
        {
            if (label.FloatingObjects == null)
            {
                label.FloatingObjects = new List<ContentItem>();
            }

            if (group.GroupObjects == null)
            {
                return;
            }

            label.FloatingObjects.AddRange(group.GroupObjects);
        }

        /// <summary>
        /// Pages equal labels divided by the cells per page, rounded up. Float division keeps the
        /// remainder, so 7 labels on a 2×2 layout give 2 pages.
        /// </summary>
        protected int GetPageCount()
        {
            Layout layout = Document.Format.Page.Layout;
            float max = layout.Rows*layout.Columns;

            return (int)Math.Ceiling(Document.Labels.Count / @max);
        }

        /// <summary>
        /// Range filtering uses 1-based page numbers, but the paginator receives the 0-based index.
        /// </summary>
        protected void AddPages(LazyLoadingDocPaginator fixedDocument)
        {
            var ranges = GetRanges();
            int pageCount = 0;
            int count = GetPageCount();
            for (int num = 0; num < count; num++)
            {
                pageCount++;
                if (IsFiltered(pageCount, ranges))
                {
                    continue;
                }
                fixedDocument.AddPage(num);
            }
        }

        /// <summary>
        /// With no ranges, nothing is filtered. Otherwise a page is skipped when no range contains
        /// it.
        /// </summary>
        protected bool IsFiltered(int pageNumber, List<Range> ranges)
        {
            if (ranges == null)
            {
                return false;
            }
            return ranges.FindIndex(range => range.IsInRange(pageNumber)) < 0;
        }

        /// <summary>
        /// Split documents always render from label index 0, while the main document renders from
        /// the page number. Renderer resolution falls back to DefaultResolutionDevMode for a
        /// missing X or Y.
        /// </summary>
        protected DocPage CreateDocPage(int pageNumber)
        {
            DocPage page = new DocPage();
            page.Renderer.LabelsSupplier = LabelsSupplier;
            if (ContiniousDocs != null)
            {
                page.Init(ContiniousDocs[pageNumber], 0);
            }
            else
            {
                page.Init(_document, pageNumber);
            }
            var printTicket = PrinterInfo.PrintTicket;
            if (printTicket != null)
            {
                var resolution = printTicket.PageResolution;
                page.Renderer.Offsets = Offsets;
                page.Renderer.PrintResolution = new System.Windows.Size(resolution?.X ?? DefaultResolutionDevMode(), resolution?.Y ?? DefaultResolutionDevMode());
            }
            return page;
        }

        /// <summary>
        /// "1-3,5" gives the ranges 1–3 and 5–5. A part that is not an integer makes int.Parse
        /// throw.
        /// </summary>
        protected List<Range> GetRanges()
        {
            if (_pagesRange == null)
            {
                return null;
            }

            var ranges = from s in _pagesRange.Split(',')
                         select CreateRange(s);
            return ranges.ToList();
        }

        protected Range CreateRange(string range)
        {
            var parts = range.Split('-');
            var startIndex = int.Parse(parts[0], CultureInfo.InvariantCulture);
            var endIndex = startIndex;
            if (parts.Length > 1)
            {
                endIndex = int.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            return new Range(startIndex, endIndex);
        }

        /// <summary>
        /// The package is written to a temp file and registered in PackageStore under a URI made
        /// distinct by the current ticks. The package, document and URI stay open, because the
        /// returned sequence reads from them, and InternalDispose releases them.
        /// </summary>
        protected IDocumentPaginatorSource ConvertToXps(DocumentPaginator fixedDocument)
        {
            _xpsFile = TempFileUtil.CreateTempFile(_document.Name, ".xps");
            _xpsPackage = Package.Open(_xpsFile, FileMode.Create);
            string tempFile = String.Format("file://docbuilder/{0}/{1}.xps", DateTime.Now.Ticks,
                                            System.Web.HttpUtility.UrlEncode(_document.Name));
            _xpsUri = new Uri(tempFile);
            PackageStore.AddPackage(_xpsUri, _xpsPackage);

            XpsDocument xpsDocument = new XpsDocument(_xpsPackage, CompressionOption.NotCompressed, tempFile);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDocument);

            writer.Write(fixedDocument);
            var documentSequence = xpsDocument.GetFixedDocumentSequence();
            _xpsDocument = xpsDocument;
            return documentSequence;
        }

        public void Dispose()
        {
            InternalDispose();
        }

        /// <summary>
        /// The package is removed from PackageStore before the XPS document and then the package
        /// are closed. The cached paginator and document are dropped too, so this builder cannot
        /// produce output afterwards.
        /// </summary>
        protected void InternalDispose()
        {
            _document = null;

            _docPaginator = null;

            if (_xpsUri != null)
            {
                PackageStore.RemovePackage(_xpsUri);
                _xpsUri = null;
            }

            if (_xpsDocument != null)
            {
                _xpsDocument.Close();
                _xpsDocument = null;
            }

            if (_xpsPackage != null)
            {
                _xpsPackage.Close();
                _xpsPackage = null;
            }

            _xpsFile = null;
        }
    }

   
}
