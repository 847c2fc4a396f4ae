/*
 * Converts one PanMark barcode item into document content: a barcode item, optionally a separate
 * textbox for its human-readable text, and series holders when the code or that text contains
 * series. BuildBarcodePrototype maps the PanMark symbology number and sizes, then fills bar ratio,
 * supplement, checksum and PDF417 security from the mapped symbology. The public builders resolve
 * text through BuildHolderText and fill position, angle and style before any textbox is placed
 * against the barcode. Series text is registered in document.Series, reusing an equal series when
 * one exists. The one shared instance is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Panmark.Model.Items;
using DocumentBarcodeItem = BrilaRix.Model.LabelNs.BarcodeItem;
using Style = BrilaRix.Model.Style;
using Size = BrilaRix.Model.Size;
using StringInfo = BrilaRix.Runtime.Panmark.Model.Items.StringInfo;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkBarCodeHelper
    {
        #region Singleton

        /// <summary>
        /// Volatile so a thread reading it outside the lock in Instance sees either null or a fully
        /// constructed helper.
        /// </summary>
        private static volatile PanMarkBarCodeHelper _instance;

        private static readonly object SyncRoot = new Object();

        /// <summary>
        /// Private, so the only instance is the one Instance creates.
        /// </summary>
        private PanMarkBarCodeHelper()
        {
            // empty body
        }

        public static PanMarkBarCodeHelper Instance
        {
            get
            {
                // The outer check skips the lock once the helper exists. The inner check under the
                // lock stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new PanMarkBarCodeHelper();
                        }
                    }
                }

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Maps PanMark symbology numbers to document symbologies: 2 and 9 both give Codabar, and 1
        /// and 18 both give EanJan13. A number absent from the map, such as 7 or 15, makes the
        /// indexer in BuildBarcodePrototype throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, BarcodeSymbology> _barcodeSymbologyMap = new Dictionary<int, BarcodeSymbology>
        {
            {1, BarcodeSymbology.EanJan13},
            {2, BarcodeSymbology.Codabar},
            {3, BarcodeSymbology.UpcA},
            {4, BarcodeSymbology.UpcESystem0},
            {5, BarcodeSymbology.Code39},
            {6, BarcodeSymbology.Code39Extended},
            {8, BarcodeSymbology.Code128A},
            {9, BarcodeSymbology.Codabar},
            {10, BarcodeSymbology.Interleaved2Of5},
            {11, BarcodeSymbology.MsiPlessey},
            {12, BarcodeSymbology.Code93},
            {13, BarcodeSymbology.Code93Extended},
            {14, BarcodeSymbology.DataMatrix},
            {16, BarcodeSymbology.Pdf417},
            {17, BarcodeSymbology.EanJan8},
            {18, BarcodeSymbology.EanJan13},
            {19, BarcodeSymbology.Code128Auto},
            {20, BarcodeSymbology.Code128B},
            {21, BarcodeSymbology.Code128C}
        };

        /// <summary>
        /// Builds the barcode with a fresh style and GUID, with width and height converted to
        /// inches by the item's units. VAlign 0 puts the caption on top and any other value at the
        /// bottom. HAlign 0 is left, 1 is center and anything else is right, so HAlign 2 gives
        /// Right.
        /// </summary>
        protected DocumentBarcodeItem BuildBarcodePrototype(Runtime.Panmark.Model.Items.BarcodeItem item)
        {
            var result = new DocumentBarcodeItem
            {
                Style = new Style(),
                Symbology = _barcodeSymbologyMap[item.Symbology],
                BarDimensions = new Size
                {
                    Width = PanMarkConvertHelper.ConvertDimensionToInches(item.Width, item.Units),
                    Height = PanMarkConvertHelper.ConvertDimensionToInches(item.Height, item.Units)
                },
                Inline = false,
                CaptionPosition = 0.Equals(item.VAlign) ? CaptionPosition.Top : CaptionPosition.Bottom,
                CaptionAlign = 0.Equals(item.HAlign) ? Allign.Left : 1.Equals(item.HAlign) ? Allign.Center : Allign.Right,
                Uid = Guid.NewGuid().ToString()
            };
            // These run after the initializer because each one switches on the Symbology it has
            // just set.
            FillBarRatio(item, result);
            FillSupplementSymbology(item, result);
            FillChecksumType(item, result);
            FillSecurityType(item, result);
            return result;
        }

        /// <summary>
        /// Resolves code and supplement to literal text for this label, so series parts become
        /// their value for labelIdx rather than a document Series. The barcode is always first in
        /// the returned list, followed by a textbox when the holder asks for one.
        /// </summary>
        public List<ContentItem> BuildSimpleBarcodeItem(int labelIdx, Runtime.Panmark.Model.Items.BarcodeItem item, PanMarkBarcodeTextHolder holder, PanMarkBarCodeOdbcDataHolder dataHolder)
        {
            var result = new List<ContentItem>();

            var documentBarcodeItem = BuildBarcodePrototype(item);
            documentBarcodeItem.Caption = BuildHolderText(holder.Code, item, labelIdx, dataHolder);
            documentBarcodeItem.SupplementCode = BuildHolderText(holder.Supplement, item, labelIdx, dataHolder);

            // Position is filled before any textbox is built, because the textbox is placed from
            // the barcode's Y and Height. The angle is filled before the dimension processing that
            // follows it.
            PanMarkConvertHelper.FillPositionAndDimensions(item, documentBarcodeItem);
            PanMarkConvertHelper.FillAngleFromRotation(item.Rotation, documentBarcodeItem);
            PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(documentBarcodeItem);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, documentBarcodeItem.Style);
            PanMarkConvertHelper.FillStyleWithFontProperties(documentBarcodeItem.Style, item.Font);
            PanMarkConvertHelper.FillStyleWithForeGroudColor(item.BCForeColor, documentBarcodeItem.Style);

            result.Add(documentBarcodeItem);

            // Without a separate textbox the barcode draws its own human-readable line, and only
            // when CodeHR has entries. Otherwise that line is turned off, and the text from
            // GetHumanReadable goes into a textbox above or below the barcode.
            if (!holder.ShouldBePlacedWithTextBox())
            {
                documentBarcodeItem.HumanReadableText = holder.CodeHR.Count > 0;
            }
            else
            {
                documentBarcodeItem.HumanReadableText = false;

                var documentText = BuildHolderText(holder.GetHumanReadable(), item, labelIdx, dataHolder);
                var textBox = BuildTextBoxWithSimpleText(documentText, item, documentBarcodeItem);

                result.Add(textBox);
            }

            return result;
        }

        /// <summary>
        /// Like BuildSimpleBarcodeItem, except that code or human-readable text containing series
        /// is bound to a Series in the document instead of being resolved to text for one label.
        /// </summary>
        public List<ContentItem> BuildSeriesBarcodeItem(int labelIdx, Runtime.Panmark.Model.Items.BarcodeItem item, PanMarkBarcodeTextHolder holder, Document document, PanMarkBarCodeOdbcDataHolder data)
        {
            var result = new List<ContentItem>();

            var documentBarcodeItem = BuildBarcodePrototype(item);
            documentBarcodeItem.SupplementCode = BuildHolderText(holder.Supplement, item, labelIdx, data);

            PanMarkConvertHelper.FillPositionAndDimensions(item, documentBarcodeItem);
            PanMarkConvertHelper.FillAngleFromRotation(item.Rotation, documentBarcodeItem);
            PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(documentBarcodeItem);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, documentBarcodeItem.Style);
            PanMarkConvertHelper.FillStyleWithFontProperties(documentBarcodeItem.Style, item.Font);
            PanMarkConvertHelper.FillStyleWithForeGroudColor(item.BCForeColor, documentBarcodeItem.Style);

            // In the series case the barcode itself is not added to the result. It becomes the
            // SeriesObject of the new or reused Series, and the result carries a SeriesHolder with
            // the same SeriesUid in its place.
            if (holder.CodeContainsSeries())
            {
                var seriesUid = BuildSeriesForBarcode(labelIdx, holder.Code, document, documentBarcodeItem);

                documentBarcodeItem.CaptionSeries = new SeriesHolder {SeriesUid = seriesUid};
                result.Add(new SeriesHolder { Uid = Guid.NewGuid().ToString(), SeriesUid = seriesUid, Style = new Style() });
            }
            else
            {
                documentBarcodeItem.Caption = BuildHolderText(holder.Code, item, labelIdx, data);
                result.Add(documentBarcodeItem);
            }

            if (holder.ShouldBePlacedWithTextBox())
            {
                documentBarcodeItem.HumanReadableText = false;

                // The textbox must exist before the series, because it becomes that series'
                // SeriesObject. As with the barcode, the textbox is not added to the result; only
                // a new SeriesHolder pointing at the same series is.
                if (holder.HumanReadableContainsSeries())
                {
                    var textBox = BuildTextBoxWithSeriesHolder(null, item, documentBarcodeItem);
                    // The returned uid is then written into the SeriesHolder that
                    // BuildTextBoxWithSpecificContentItem placed as the first item of the
                    // textbox's first paragraph.
                    var seriesUid = BuildSeriesForBarcode(labelIdx, holder.GetHumanReadable(), document, textBox);

                    (textBox.Content.ElementAt(0).Content.ElementAt(0) as SeriesHolder).SeriesUid = seriesUid;

                    var seriesHolder = new SeriesHolder
                    {
                        Uid = Guid.NewGuid().ToString(),
                        SeriesUid = seriesUid,
                        Style = new Style()
                    };
                    
                    result.Add(seriesHolder);
                }
                else
                {
                    var documentText = BuildHolderText(holder.GetHumanReadable(), item, labelIdx, data);
                    var textBox = BuildTextBoxWithSimpleText(documentText, item, documentBarcodeItem);

                    result.Add(textBox);
                }
            }
            else
            {
                documentBarcodeItem.HumanReadableText = holder.CodeHR.Count > 0;
            }

            return result;
        }

        /// <summary>
        /// Gathers StringInfo text into a running prefix, passes it to PanMarkSeriesHelper with the
        /// next SeriesInfo, then clears it; other info kinds are ignored. For "A", S1, "-", S2, "Z"
        /// it builds two parts, one from "A" and S1 and one from "-" and S2, and "Z" becomes the
        /// last part's suffix.
        /// </summary>
        protected string BuildSeriesForBarcode(int labelIdx,List<Info> infos, Document document,ContentItem seriesHolder)
        {
            List<SeriesPart> seriesParts = new List<SeriesPart>();
            var prefix = string.Empty;

            foreach (var info in infos)
            {
                if (info is StringInfo)
                {
                    prefix += ((StringInfo)info).Text;
                }
                else if (info is SeriesInfo)
                {
                    seriesParts.Add(PanMarkSeriesHelper.Instance.BuildSeriesPartForSeriesInfo(1, (SeriesInfo)info, prefix, string.Empty));
                    prefix = string.Empty;
                }
            }

            // Text after the last SeriesInfo becomes the last part's suffix. With no SeriesInfo at
            // all, that text is dropped and the series has no parts.
            if (seriesParts.Count > 0)
            {
                seriesParts.Last().Suffix = prefix;
            }

            // Uid is the next count as a string, so three existing series give "4".
            var quantitySeries = new Series
            {
                Uid = (document.Series.Count() + 1).ToString(),
                Parts = new System.Collections.ObjectModel.ObservableCollection<SeriesPart>(seriesParts),
                Copies = 1.ToString(),
                Prefix = string.Empty,
                Suffix = string.Empty,
                LabelIdx = labelIdx,
                Collate = false,
                LabelCount = 0,
                Style = new Style(),
                SeriesObject = seriesHolder
            };

            // If the document already has an equal series, its uid is returned and this one is
            // discarded, so identical series share one entry.
            var sameSeries = PanMarkSeriesHelper.Instance.GetSameSeriesFromDocument(quantitySeries, document);
            if (string.IsNullOrEmpty(sameSeries))
            {
                document.Series.Add(quantitySeries);
                return quantitySeries.Uid;
            }
            return sameSeries;
        }

        /// <summary>
        /// Like BuildSimpleBarcodeItem, with every info resolved to text for labelIdx. Here,
        /// though, the barcode's own human-readable flag follows GetHumanReadable rather than
        /// CodeHR.
        /// </summary>
        public List<ContentItem> BuildFullyCalculatedBarcodeItem(int labelIdx, Runtime.Panmark.Model.Items.BarcodeItem item, PanMarkBarcodeTextHolder holder, Document document, PanMarkBarCodeOdbcDataHolder dataHolder)
        {
            var result = new List<ContentItem>();

            var documentBarcodeItem = BuildBarcodePrototype(item);
            documentBarcodeItem.Caption = BuildHolderText(holder.Code, item, labelIdx, dataHolder);
            documentBarcodeItem.SupplementCode = BuildHolderText(holder.Supplement, item, labelIdx, dataHolder);

            PanMarkConvertHelper.FillPositionAndDimensions(item, documentBarcodeItem);
            PanMarkConvertHelper.FillAngleFromRotation(item.Rotation, documentBarcodeItem);
            PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(documentBarcodeItem);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, documentBarcodeItem.Style);
            PanMarkConvertHelper.FillStyleWithFontProperties(documentBarcodeItem.Style, item.Font);
            PanMarkConvertHelper.FillStyleWithForeGroudColor(item.BCForeColor, documentBarcodeItem.Style);

            result.Add(documentBarcodeItem);

            if (!holder.ShouldBePlacedWithTextBox())
            {
                documentBarcodeItem.HumanReadableText = holder.GetHumanReadable().Count > 0;
            }
            else
            {
                documentBarcodeItem.HumanReadableText = false;

                string documentText = BuildHolderText(holder.GetHumanReadable(), item, labelIdx, dataHolder);
                var textBox = BuildTextBoxWithSimpleText(documentText, item, documentBarcodeItem);

                result.Add(textBox);
            }

            return result;
        }

        /// <summary>
        /// Creates a textbox holding an empty SeriesHolder. Its SeriesUid is left unset here, and
        /// the caller assigns it after building the series.
        /// </summary>
        protected TextboxItem BuildTextBoxWithSeriesHolder(string seriesUid, Runtime.Panmark.Model.Items.BarcodeItem item, DocumentBarcodeItem barcode)
        {
            var seriesHolder = new SeriesHolder
            {
                Uid = Guid.NewGuid().ToString(),
                Style = new Style()
            };

            return BuildTextBoxWithSpecificContentItem(seriesHolder, item, barcode);
        }

        /// <summary>
        /// Wraps the content item in a single-paragraph textbox whose alignment follows the barcode
        /// caption: Left gives "left", Right gives "right" and anything else gives "center". Font
        /// and foreground colour go on the content item's style, and background colour goes on both
        /// the textbox and the content item.
        /// </summary>
        protected TextboxItem BuildTextBoxWithSpecificContentItem(ContentItem contentItem, Runtime.Panmark.Model.Items.BarcodeItem item, DocumentBarcodeItem barcode)
        {
            var textbox = new TextboxItem
            {
                Content = new List<Paragraph>
                {
                    new Paragraph
                    {
                        Content = new List<ContentItem> { contentItem },
                        Style = new Style
                        {
                            TextAlign = Allign.Left.Equals(barcode.CaptionAlign)
                                            ? "left"
                                            : (Allign.Right.Equals(barcode.CaptionAlign) ? "right" : "center")
                        },
                        Uid = Guid.NewGuid().ToString()
                    }
                },
                Style = new Style(),
                Uid = Guid.NewGuid().ToString()
            };

            textbox.Content.ElementAt(0);

            PanMarkConvertHelper.FillPositionAndDimensions(item, textbox);
            PanMarkConvertHelper.FillAngleFromRotation(item.Rotation, textbox);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, textbox.Style);
            // Fonts must be filled before CountHeightForTextBoxItem, which reads family, style,
            // weight and size from this style.
            PanMarkConvertHelper.FillStyleWithFontProperties(contentItem.Style, item.Font);
            PanMarkConvertHelper.FillStyleWithForeGroudColor(item.BCForeColor, contentItem.Style);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, contentItem.Style);

            // Height and Y replace what FillPositionAndDimensions set, so the textbox is one text
            // line tall and sits against the barcode.
            var height = CountHeightForTextBoxItem(contentItem);
            textbox.Height = height;

            // Bottom puts the textbox's top at the barcode's bottom edge; otherwise its bottom
            // meets the barcode's top. With barcode Y 1.0, Height 0.5 and text height 0.2, this
            // gives Y 1.5 or 0.8.
            if (CaptionPosition.Bottom.Equals(barcode.CaptionPosition))
            {
                textbox.Y = barcode.Y + barcode.Height;
            }
            else
            {
                textbox.Y = barcode.Y - textbox.Height;
            }

            PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(textbox);
            return textbox;
        }

        protected TextboxItem BuildTextBoxWithSimpleText(string text, Runtime.Panmark.Model.Items.BarcodeItem item, DocumentBarcodeItem barcode)
        {
            var textPart = new TextPart
            {
                Text = text,
                Style = new Style(),
                Uid = Guid.NewGuid().ToString()
            };
            return BuildTextBoxWithSpecificContentItem(textPart, item, barcode);
        }

        /// <summary>
        /// Measures one line of text in inches using WPF FormattedText on "#". Points are scaled by
        /// 96/72 to pixels and the height is divided by 96, so 12 pt becomes 16 px and a measured
        /// 19.2 px gives 0.2. FontFamily, FontStyle, FontWeight and FontSize must be set, and the
        /// "italic" and "bold" matches are case-sensitive.
        /// </summary>
        protected float CountHeightForTextBoxItem(ContentItem contentItem)
        {
            var text = new System.Windows.Media.FormattedText(
                        "#",
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new System.Windows.Media.Typeface(
                            new System.Windows.Media.FontFamily(contentItem.Style.FontFamily),
                        contentItem.Style.FontStyle.Equals("italic") ? FontStyles.Italic : FontStyles.Normal,
                        contentItem.Style.FontWeight.Equals("bold") ? FontWeights.Bold : FontWeights.Normal,
                        FontStretches.Expanded),
                        contentItem.Style.FontSize.Value * 96 / 72, System.Windows.Media.Brushes.Black);

            return Convert.ToSingle(text.Height / 96.0);
        }

        /// <summary>
        /// Concatenates StringInfo text as is, SeriesInfo as the series value for this label and
        /// ODBCInfo as its value in dataHolder. Null infos give an empty string. A null dataHolder,
        /// a missing key or a null value appends nothing, and other info kinds are skipped.
        /// </summary>
        protected string BuildHolderText(List<Info> infos, Runtime.Panmark.Model.Items.BarcodeItem item
            ,int labelIdx, PanMarkBarCodeOdbcDataHolder dataHolder)
        {
            var resultText = new StringBuilder();

            if (infos != null)
            {
                foreach (var info in infos)
                {
                    if (info is StringInfo)
                    {
                        resultText.Append(((StringInfo) info).Text);
                    }
                    else if (info is SeriesInfo)
                    {
                        // The index counts from 1 at the item's From label: with From 3, labelIdx
                        // 3 gives 1 and labelIdx 5 gives 3.
                        var seriesValueIndex = labelIdx - (item.From - 1);
                        resultText.Append(CalculateSeriesValue((SeriesInfo) info, seriesValueIndex));
                    }
                    else if (info is ODBCInfo)
                    {
                        var odbcInfo = (ODBCInfo) info;
                        if (dataHolder != null && dataHolder.Data.ContainsKey(odbcInfo))
                        {
                            var value = dataHolder.Data[odbcInfo];
                            if (value != null)
                            {
                                resultText.Append(value);
                            }
                        }
                    }
                }
            }
            return resultText.ToString();
        }

        protected string CalculateSeriesValue(SeriesInfo info, int valueIdx)
        {
            return  PanMarkSeriesHelper.Instance.CalculateSeriesValue(info, valueIdx);
        }
        

        /// <summary>
        /// Only Codabar, Code39 and Code93 and their extended forms use the PanMark ratio: 25 gives
        /// three wide to one narrow, 20 gives two to one, and any other value gives five to two.
        /// Every other symbology gets two to one.
        /// </summary>
        protected void FillBarRatio(Runtime.Panmark.Model.Items.BarcodeItem item, DocumentBarcodeItem barcodeItem)
        {
            switch (barcodeItem.Symbology)
            {
                case BarcodeSymbology.Codabar:
                case BarcodeSymbology.Code39:
                case BarcodeSymbology.Code39Extended:
                case BarcodeSymbology.Code93:
                case BarcodeSymbology.Code93Extended:
                    barcodeItem.BarRatio = 25.Equals(item.Ratio) ? BarRatio.ThreeWideToOneNarrow : (20.Equals(item.Ratio) ? BarRatio.TwoWideToOneNarrow : BarRatio.FiveWideToTwoNarrow);
                    break;
                default:
                    barcodeItem.BarRatio = BarRatio.TwoWideToOneNarrow;
                    break;
            }
        }

        /// <summary>
        /// Supplements apply only to UPC-A, UPC-E, EAN-13 and EAN-8: 5 gives five digits, 2 gives
        /// two digits, and anything else gives none.
        /// </summary>
        protected void FillSupplementSymbology(Runtime.Panmark.Model.Items.BarcodeItem item, DocumentBarcodeItem barcodeItem)
        {
            switch (barcodeItem.Symbology)
            {
                case BarcodeSymbology.UpcA:
                case BarcodeSymbology.UpcESystem0:
                case BarcodeSymbology.EanJan13:
                case BarcodeSymbology.EanJan8:
                    barcodeItem.SupplementSymbology = 5.Equals(item.Supplement) ? SupplementSymbology.FiveDigit : (2.Equals(item.Supplement) ? SupplementSymbology.TwoDigit : SupplementSymbology.None);
                    break;
                default:
                    barcodeItem.SupplementSymbology = SupplementSymbology.None;
                    break;
            }
        }

        /// <summary>
        /// Maps the CheckSum code per symbology. Codabar 1 gives Mod16, Code39 1 gives Mod43,
        /// Code93 1 gives TwoCode47, MSI Plessey 2 gives Mod10, and DataMatrix gets Mod103 for any
        /// value but 1. Code128 always gets Mod103, and any other code or symbology gets none.
        /// </summary>
        protected void FillChecksumType(Runtime.Panmark.Model.Items.BarcodeItem item, DocumentBarcodeItem barcodeItem)
        {
            switch (barcodeItem.Symbology)
            {
                case BarcodeSymbology.Codabar:
                    barcodeItem.ChecksumType = 1.Equals(item.CheckSum) ? ChecksumType.Mod16 : (2.Equals(item.CheckSum) ? ChecksumType.None : ChecksumType.None);
                    break;
                case BarcodeSymbology.Code128Auto:
                case BarcodeSymbology.Code128A:
                case BarcodeSymbology.Code128B:
                case BarcodeSymbology.Code128C:
                    barcodeItem.ChecksumType = ChecksumType.Mod103;
                    break;
                case BarcodeSymbology.Code39:
                case BarcodeSymbology.Code39Extended:
                    barcodeItem.ChecksumType = 1.Equals(item.CheckSum) ? ChecksumType.Mod43 : ChecksumType.None;
                    break;
                case BarcodeSymbology.Code93:
                case BarcodeSymbology.Code93Extended:
                    barcodeItem.ChecksumType = 1.Equals(item.CheckSum) ? ChecksumType.TwoCode47 : ChecksumType.None;
                    break;
                case BarcodeSymbology.MsiPlessey:
                    barcodeItem.ChecksumType = 1.Equals(item.CheckSum) ? ChecksumType.None : (2.Equals(item.CheckSum) ? ChecksumType.Mod10 : ChecksumType.None);
                    break;
                case BarcodeSymbology.UpcA:
                case BarcodeSymbology.UpcESystem0:
                case BarcodeSymbology.EanJan13:
                case BarcodeSymbology.EanJan8:
                    barcodeItem.ChecksumType = ChecksumType.None;
                    break;
                case BarcodeSymbology.DataMatrix:
                    barcodeItem.ChecksumType = 1.Equals(item.CheckSum) ? ChecksumType.None : ChecksumType.Mod103;
                    break;
                default:
                    barcodeItem.ChecksumType = ChecksumType.None;
                    break;
            }
        }

        /// <summary>
        /// Only PDF417 carries a security level. PDFSecurity 1 to 7 map to Level1 to Level7 and 8
        /// also maps to Level7; any other value, like every other symbology, gets None.
        /// </summary>
        protected void FillSecurityType(Runtime.Panmark.Model.Items.BarcodeItem item, DocumentBarcodeItem barcodeItem)
        {
            if (barcodeItem.Symbology.Equals(BarcodeSymbology.Pdf417))
            {
                switch (item.PDFSecurity)
                {
                    case 1:
                        barcodeItem.PdfSecurity = PdfSecurityType.Level1;
                        break;
                    case 2:
                        barcodeItem.PdfSecurity = PdfSecurityType.Level2;
                        break;
                    case 3:
                        barcodeItem.PdfSecurity = PdfSecurityType.Level3;
                        break;
                    case 4:
                        barcodeItem.PdfSecurity = PdfSecurityType.Level4;
                        break;
                    case 5:
                        barcodeItem.PdfSecurity = PdfSecurityType.Level5;
                        break;
                    case 6:
                        barcodeItem.PdfSecurity = PdfSecurityType.Level6;
                        break;
                    case 7:
                        barcodeItem.PdfSecurity = PdfSecurityType.Level7;
                        break;
                    case 8:
                        barcodeItem.PdfSecurity = PdfSecurityType.Level7;
                        break;
                    default:
                        barcodeItem.PdfSecurity = PdfSecurityType.None;
                        break;
                }
            }
            else
            {
                barcodeItem.PdfSecurity = PdfSecurityType.None;
            }
        }
    }
}
