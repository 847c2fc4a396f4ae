/*
 * Lays out labels for two-sided printing on a Cab-driver printer. Two-sided documents that are not
 * continuous heat shrink get their layout column count doubled, so one physical row holds the
 * front and back columns side by side. The row width is the repeat width times that count.
 * GetRangeSupplierFactoryCab builds suppliers that fill each batch this way: the first half of the
 * batch's labels is rendered as fronts and the second half as backs, and they are interleaved row
 * by row with half the columns taken from each side. Static helpers classify printers and formats
 * through one shared PrinterUtil.
 */
using System.Linq;
using System.Collections.Generic;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.PrintDoc;
using BrilaRix.ViewModel;
using BrilaRix.PrintDoc.Renderers;
using System;

namespace BrilaRix.PrintDoc.Printer.Cab
{
    internal class DoubleSidedGapMedia
    {
        /// <summary>
        /// Repeat width times _columns. The constructor sets it and CabPrinterSize recomputes it;
        /// CalculateLabelPosition divides it back by _columns.
        /// </summary>
        private double _formatWidth;
        /// <summary>
        /// When doubled, this counts the columns of both sides; for example, a 2-column layout
        /// printed two-sided gives 4.
        /// </summary>
        private int _columns = 1;

        public DoubleSidedGapMedia(Document document, bool multiplyColums = true)
        {
            Format format = document.Format;
            _columns = format.Page.Layout.Columns;
            // Continuous heat shrink keeps the layout's column count even when two-sided printing
            // is on.
            if (multiplyColums && document.TwoSidedPrint && !IsContinuousHeatShrink(document))
            {
                _columns *= 2;
            }
            
            Dimensions dimensions = format.Dimensions;
            // Example: a repeat width of 40 with 4 columns gives 160.
            _formatWidth = dimensions.Repeat.Width * _columns;
        }

        /// <summary>
        /// Returns a factory rather than a supplier, so each call of the factory creates a new
        /// supplier over the same captured arguments.
        /// </summary>
        public Func<ILabelsSupplier> GetRangeSupplierFactoryCab(ProgressDialogViewModel progressDialogView,
            InputData[] inputDataArray, int startLabel, int count, int paddings, JsLabelEditorWrapper labelEditor,
            int suppliersBufferSize, bool skipEmptyLabels)
        {
            return () =>
            {
                ILabelsSupplier supplier = new RangeLabelsSupplier(startLabel, count, suppliersBufferSize, new LabelActualizer((doc, labelIndex, labelsCount, resultLabel) =>
                {
                    // Integer division puts the odd label on the back side: with 7 labels,
                    // halfIndex is 3, so the fronts are 3 labels from labelIndex and the backs are
                    // 4 labels from labelIndex + 3.
                    var halfIndex = labelsCount / 2;
                    Queue<Model.Label> frontLabels = GetFrontLabels(inputDataArray, skipEmptyLabels, labelIndex, halfIndex, labelEditor);
                    // The arguments go to GetBackLabels' parameters by position: the back count
                    // lands in labelsCount and the back start index in halfIndex.
                    Queue<Model.Label> backLabels = GetBackLabels(inputDataArray, skipEmptyLabels, labelsCount - halfIndex, labelIndex + halfIndex, labelEditor);
                    // A trailing partial page is kept. With 7 labels and 2 columns,
                    // 4 pages are produced.
                    int pagesCount = GetPageCountCab(labelsCount);

                    // Each row takes the fronts first and then the backs, so resultLabel
                    // alternates front and back groups.
                    for (int i = 0; i < pagesCount; i++)
                    {
                        InsertPageLabels(resultLabel, frontLabels);
                        InsertPageLabels(resultLabel, backLabels);
                    }

                    return doc;
                }), paddings);

                ((RangeLabelsSupplier)supplier).ProgressDialogViewModel = progressDialogView;

                return supplier;
            };
        }

        private void InsertPageLabels(List<Model.Label> resultLabel,
            Queue<Model.Label> sideLabels)
        {
            // Columns per side. With 4 it is 2; with 1 (not doubled) it is 1. Once a queue
            // empties, nothing more is added, so the last rows can be short on one side.
            int columns = (_columns > 1 ? _columns / 2 : 1);
            for (int j = 0; j < columns; j++)
            {
                if (sideLabels.Any())
                {
                    resultLabel.Add(sideLabels.Dequeue());
                }
            }
        }

        private Queue<Model.Label> GetFrontLabels(InputData[] inputDataArray, bool skipEmptyLabels, int labelIndex, int halfIndex, JsLabelEditorWrapper labelEditor)
        {
            // The end index is inclusive: labelIndex through labelIndex + halfIndex - 1, which is
            // halfIndex labels.
            Document frontDocument = labelEditor.GetDocumentForPrint(inputDataArray, skipEmptyLabels, labelIndex, (labelIndex + halfIndex) - 1);
            return MountQueue(frontDocument);
        }

        private Queue<Model.Label> GetBackLabels(InputData[] inputDataArray, bool skipEmptyLabels, int labelsCount, int halfIndex, JsLabelEditorWrapper labelEditor)
        {
            // The end index is inclusive: halfIndex through halfIndex + labelsCount - 1. Here
            // halfIndex holds the start index and labelsCount the number of labels.
            Document backDocument = labelEditor.GetDocumentForPrint(inputDataArray, skipEmptyLabels, halfIndex, halfIndex + (labelsCount - 1));
            return MountQueue(backDocument);
        }

        private Queue<Model.Label> MountQueue(Document document)
        {
            Queue<Model.Label> queue = new Queue<Model.Label>();
            // Keeps document order, so InsertPageLabels dequeues labels in the order they were
            // rendered.
            foreach (var frontLabel in document.Labels)
            {
                queue.Enqueue(frontLabel);
            }
            return queue;
        }

        public int GetPageCountCab(int labelCount)
        {
            // Ceiling division over the (possibly doubled) column count.
            return (labelCount + _columns - 1) / _columns;
        }

        public double CalculateLabelPosition(int col)
        {
            // Example: a format width of 160 with 4 columns gives 40 per column, so col 0 is at 0
            // and col 2 is at 80.
            return (_formatWidth / _columns) * col;
        }

        /// <summary>
        /// Overwrites _formatWidth from the given format. The width covers the whole row and the
        /// height comes from a clone of the page size.
        /// </summary>
        public Size CabPrinterSize(Format format)
        {
            Size pageSizeSide = format.Page.Size.Clone();

            Dimensions dimensions = format.Dimensions;
            _formatWidth = dimensions.Repeat.Width * _columns;

            Size pageSizeCab = new Size
            {
                Width = (float)_formatWidth,
                Height = pageSizeSide.Height
            };
            return pageSizeCab;
        }

        public static bool IsTwoSidedCabPrinter(PrinterInfo printerInfo)
        {
            // A missing printer or DevMode counts as not a Cab printer.
            if (printerInfo == null || printerInfo.DevMode == null) return false;
            // Requires both a Cab driver and a printer name that PrinterUtil reports as
            // double-sided.
            return _printerUtil.IsCabDriver(printerInfo.DevMode) && _printerUtil.IsDoubleSidePrinter(printerInfo.PrinterName);
        }

        public static bool IsTwoSidedCabPrinter(Document document)
        {
            var printerInfo = _printerUtil.GetPrinterInfo(document);
            return IsTwoSidedCabPrinter(printerInfo);
        }

        public static bool IsCabPrinter(PrinterInfo printerInfo)
        {
            if(printerInfo == null || printerInfo.DevMode == null) return false;
            return _printerUtil.IsCabDriver(printerInfo.DevMode);
        }

        public static bool IsContinuousCabPrinter(Document document)
        {
            var printerInfo = _printerUtil.GetPrinterInfo(document);
            var formatUtil = FormatUtil.GetInstance();
            return _printerUtil.IsCabDriver(printerInfo.DevMode) &&
                   (formatUtil.IsContinuousTape(document.Format) || IsContinuousHeatShrink(document));
        }

        public static bool IsContinuousHeatShrink(Document document)
        {
            // Matches by lowercasing the format description and searching for the phrase anywhere
            // in it.
            return document.Format.Description.ToLower().Contains("continuous heat shrink");
        }

        /// <summary>
        /// Format names checked exactly by SingleSidedFormat.
        /// </summary>
        private static string[] _singleSidedSupportedFormats =
        {
            // Heat-shrinkable Tube:
            "H100X025H1T", "H100X025H2T", "H200X025H1T", "H200X025H2T",
            "H100X034H1T", "H100X034H2T", "H200X034H1T", "H200X034H2T",
            "H100X044H1T", "H100X044H2T", "H200X044H1T", "H200X044H2T",
            "H200X064H1T", "H200X064H2T",

            // Label on bobbin:
            "M200X042FQT", "M200X042FQT-B",
            "M200X080FQT", "M200X080FQT-B",

            // Universal Printer Tape:
            "M200X042UPT", "M200X042UPT-B",
            "M200X080UPT", "M200X080UPT-B"
        };

        public static bool SingleSidedFormat(string format)
        {
            // Exact, case-sensitive match against the list.
            return _singleSidedSupportedFormats.Contains(format);
        }


        /// <summary>
        /// Shared instance used by all the static printer checks.
        /// </summary>
        private static PrinterUtil _printerUtil = PrinterUtil.GetInstance();
    }
}
