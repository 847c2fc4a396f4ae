/*
 * Turns PanMark label items into the document model's content items, one item per call for the
 * label at position `id`. The entry point `ConvertItem(int, Item, Document, PanMarkLabelDocument,
 * List)` drops items outside their label range and then picks the matching overload by the item's
 * runtime type. Barcode and ODBC overloads add their results to the target list themselves; the
 * others return one item that the dispatcher adds. Each built item copies the source Id and gets a
 * fresh Uid, and `PanMarkConvertHelper` fills in position and style. Image bytes are stored in the
 * document through `DocumentUtil.AddImage`, and the returned blob id is used to refer to them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Model.General;
using BrilaRix.Runtime.Panmark.Model.Items;
using BarcodeItem = BrilaRix.Runtime.Panmark.Model.Items.BarcodeItem;
using DateItem = BrilaRix.Runtime.Panmark.Model.Items.DateItem;
using BrilaRix.Runtime.Legacy.Utils;


namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkItemConverter
    {
        /// <summary>
        /// Marked volatile so that a thread reading `_instance` outside the lock in `Instance` sees
        /// a fully built object.
        /// </summary>
        private static volatile PanMarkItemConverter _instance;

        /// <summary>
        /// The constructor is private, so the only way to get an instance is through `Instance`.
        /// </summary>
        private PanMarkItemConverter()
        {
        }

        public static PanMarkItemConverter Instance
        {
            get
            {
                // Double-checked locking: the first check avoids taking the lock once the instance
                // exists, and the second check inside the lock stops two racing threads from both
                // creating one.
                if (_instance == null)
                    lock (SyncRoot)
                    {
                        if (_instance == null) _instance = new PanMarkItemConverter();
                    }

                return _instance;
            }
        }

        /// <summary>
        /// Every overload that calls this replaces the Uid set in its object initializer with a new
        /// GUID, so the Uid that ends up on the item is the one assigned here.
        /// </summary>
        protected void FillIdProperties(Item item, ContentItem contentItem)
        {
            contentItem.Id = item.Id;
            contentItem.Uid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// `id` is zero-based and `From`/`To` are one-based. For example, with From=3 and To=5 only
        /// ids 2, 3 and 4 pass this check. An item whose type matches none of the branches below
        /// adds nothing to the list.
        /// </summary>
        public void ConvertItem(int id, Item item, Document document, PanMarkLabelDocument label,
            List<ContentItem> targetList)
        {
            //Rely on only the template scope.
            if (id < item.From - 1 || id > item.To - 1) return;

            if (item is BarcodeItem)
                ConvertItem(id, item as BarcodeItem, document, targetList);
            else if (item is BitmapItem)
                targetList.Add(ConvertItem(item as BitmapItem, document));
            else if (item is BoxItem)
                targetList.Add(ConvertItem(item as BoxItem));
            else if (item is DateItem)
                targetList.Add(PanMarkDateTimeConverter.Instance.ConvertDateItem(item as DateItem));
            else if (item is BrilaRix.Runtime.Panmark.Model.Items.InputItem)
                targetList.Add(ConvertItem(item as BrilaRix.Runtime.Panmark.Model.Items.InputItem));
            else if (item is BrilaRix.Runtime.Panmark.Model.Items.LineItem)
                targetList.Add(ConvertItem(item as BrilaRix.Runtime.Panmark.Model.Items.LineItem, document));
            else if (item is ODBCItem)
                ConvertItem(id, item as ODBCItem, document, targetList);
            else if (item is SeriesItem)
                targetList.Add(ConvertItem(id, item as SeriesItem, document));
            else if (item is TextItem)
                targetList.Add(ConvertItem(item as TextItem, document));
            else if (item is TimeItem) targetList.Add(PanMarkDateTimeConverter.Instance.ConvertTimeItem(item as TimeItem));
        }

        public void ConvertItem(int idx, BarcodeItem item, Document document, List<ContentItem> targetList)
        {
            // `FindAll` keeps only the ODBC infos, so the `as` cast inside `Select` never produces
            // null.
            var odbcInfoList = item.Infos.FindAll(x => x is ODBCInfo).Select(x => x as ODBCInfo);
            PanMarkBarCodeOdbcDataHolder dataHolder = null;
            // When the barcode has no ODBC infos, `dataHolder` stays null and is passed to the
            // barcode converter as null.
            if (odbcInfoList.Count() > 0)
            {
                dataHolder = new PanMarkBarCodeOdbcDataHolder();
                foreach (var info in odbcInfoList)
                {
                    // This turns the label index into a position relative to the item's first
                    // label. For example, idx=4 with From=3 gives 2, which matches the index used
                    // by the ODBC item overload.
                    var itemIdx = idx - (item.From - 1);
                    dataHolder.Data.Add(info, PanMarkOdbcHelper.ReadValueForOdbcInfo(item, info, itemIdx));
                }
            }

            targetList.AddRange(PanMarkBarcodeConverter.Instance.ConvertBarcode(idx, item, document, dataHolder));
        }

        public ContentItem ConvertItem(BitmapItem item, Document document)
        {
            // These start from the stored size but are always replaced by the pixel size of the
            // decoded image. `Image.FromStream` throws when the bytes cannot be decoded.
            var mwidth = item.Size.X;
            var mheight = item.Size.Y;
            using (var stream = new MemoryStream(item.Data))
            {
                var img = Image.FromStream(stream);
                mwidth = img.Width;
                mheight = img.Height;
            }

            // The raw bytes are added to the document as a blob, and the image item refers to them
            // only through the returned id.
            var blobId = DocumentUtil.GetInstance().AddImage(document, item.Data);
            // `FLIP_BOTH` sets both FlipH and FlipV. Invert is stored as 1 or 0 instead of a bool.
            var image = new ImageItem
            {
                BlobId = blobId,
                OriginWidth = mwidth,
                OriginHeight = mheight,
                Inline = false,
                Style = new Style(),
                AspectRatio = false,
                FlipH = FlipFlags.FLIP_HORIZONTAL.Equals(item.Flip) || FlipFlags.FLIP_BOTH.Equals(item.Flip),
                FlipV = FlipFlags.FLIP_VERTICAL.Equals(item.Flip) || FlipFlags.FLIP_BOTH.Equals(item.Flip),
                Invert = InverseFlags.INVERSE_ON.Equals(item.Inverse) ? 1 : 0,
                Uid = Guid.NewGuid().ToString()
            };

            this.FillIdProperties(item, image);
            PanMarkConvertHelper.FillPositionAndDimensions(item, image);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, image.Style);
            return image;
        }

        public ContentItem ConvertItem(BoxItem item)
        {
            // Each of the four borders gets its own width, converted to inches from the item's
            // `Units`, and its own legacy color normalized to a solid pen.
            var rect = new RectangleItem
            {
                Radius = 0,
                Inline = false,
                Border = new Border
                {
                    Radius = 0,
                    BottomBorder = new BrilaRix.Model.LabelNs.Pen(PanMarkConvertHelper.ConvertDimensionToInches(Convert.ToDouble(item.BottomBorder), item.Units),
                        ColorConverterUtil.NormalizeLegacyFontColor(Convert.ToInt32(item.BottomColor)), PenPattern.Solid),
                    RightBorder = new BrilaRix.Model.LabelNs.Pen(PanMarkConvertHelper.ConvertDimensionToInches(Convert.ToDouble(item.RightBorder), item.Units),
                        ColorConverterUtil.NormalizeLegacyFontColor(Convert.ToInt32(item.RightColor)), PenPattern.Solid),
                    LeftBorder = new BrilaRix.Model.LabelNs.Pen(PanMarkConvertHelper.ConvertDimensionToInches(Convert.ToDouble(item.LeftBorder), item.Units),
                        ColorConverterUtil.NormalizeLegacyFontColor(Convert.ToInt32(item.LeftColor)), PenPattern.Solid),
                    TopBorder = new BrilaRix.Model.LabelNs.Pen(PanMarkConvertHelper.ConvertDimensionToInches(Convert.ToDouble(item.TopBorder), item.Units),
                        ColorConverterUtil.NormalizeLegacyFontColor(Convert.ToInt32(item.TopColor)), PenPattern.Solid)
                },
                Uid = Guid.NewGuid().ToString(),
                Style = new Style()
            };
            var contentItem = rect;
            FillIdProperties(item, contentItem);
            PanMarkConvertHelper.FillPositionAndDimensions(item, contentItem);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, contentItem.Style);
            return contentItem;
        }

        public ContentItem ConvertItem(BrilaRix.Runtime.Panmark.Model.Items.InputItem item)
        {
            var floatingTextItem = new BrilaRix.Model.LabelNs.InputItem();
            floatingTextItem.Name = item.Prompt;
            // Only a decimal base makes the input numeric; every other base, including unknown
            // values, counts as alphanumeric.
            floatingTextItem.Alphanum = !item.Base.Equals(BaseFlags.BASE_DECIMAL);
            // EachInGroup is true only when `PropmptAt` equals the integer 1.
            floatingTextItem.EachInGroup = 1.Equals(item.PropmptAt);
            floatingTextItem.RestrictLengthType = RestrictionLengthType.Fixed;
            floatingTextItem.RestrictionLengthValue = item.Length;
            floatingTextItem.Content = new List<Paragraph>
            {
                new Paragraph
                {
                    Content = new List<ContentItem>
                    {
                        new TextPart
                        {
                            // The placeholder text comes from the input's base and length; see
                            // `GetDisplayTextForInputItem`.
                            Text = GetDisplayTextForInputItem(item),
                            Style = new BrilaRix.Model.Style(),
                            Uid = Guid.NewGuid().ToString()
                        }
                    },
                    Style = new BrilaRix.Model.Style(),
                    Uid = Guid.NewGuid().ToString()
                }
            };
            floatingTextItem.Inline = false;
            floatingTextItem.Style = new BrilaRix.Model.Style();
            floatingTextItem.Uid = Guid.NewGuid().ToString();

            var contentItem = floatingTextItem;
            // The first paragraph and its single text part are fetched here so that alignment and
            // font styling can be applied to them below.
            var paragraph = contentItem.Content.ElementAt(0);
            var turningPoint = paragraph.Content.ElementAt(0);
            FillIdProperties(item, contentItem);
            PanMarkConvertHelper.FillPositionAndDimensions(item, contentItem);
            // The angle has to be set before `ProcessContentItemDimensionsAccordingToAngle` runs,
            // because that step reads it.
            PanMarkConvertHelper.FillAngleFromFontOrientation(item, contentItem);
            PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(contentItem);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, contentItem.Style);
            PanMarkConvertHelper.FillStyleWithVerticalPosition(contentItem, item.Justify);
            PanMarkConvertHelper.FillStyleWithTextAlign(paragraph, item.Justify);
            // Font, foreground and background are set on the text part's style. Alignment goes on
            // the paragraph and vertical position on the container.
            PanMarkConvertHelper.FillStyleWithFontProperties(turningPoint.Style, item.Font);
            PanMarkConvertHelper.FillStyleWithForeGroudColor(item.ForgroundColor, turningPoint.Style);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, turningPoint.Style);
            return contentItem;
        }

        /// <summary>
        /// Builds a mask of `item.Length` copies of one character chosen by the base. For example,
        /// a decimal base with length 4 gives "####". A length of 0 gives an empty string, and a
        /// negative length makes the string constructor throw.
        /// </summary>
        private string GetDisplayTextForInputItem(BrilaRix.Runtime.Panmark.Model.Items.InputItem item)
        {
            char inputChar;
            switch (item.Base)
            {
                case BaseFlags.BASE_ALPHANUMERIC:
                    inputChar = 'X';
                    break;
                case BaseFlags.BASE_DECIMAL:
                    inputChar = '#';
                    break;
                case BaseFlags.BASE_HEXADECIMAL:
                    inputChar = 'H';
                    break;
                case BaseFlags.BASE_OCTAL:
                    inputChar = 'O';
                    break;
                // An unrecognized base uses the same 'X' as alphanumeric, which matches the
                // Alphanum flag set in the caller.
                default:
                    inputChar = 'X';
                    break;
            }

            return new string(inputChar, item.Length);
        }

        public ContentItem ConvertItem(BrilaRix.Runtime.Panmark.Model.Items.LineItem item, Document document)
        {
            var line = new BrilaRix.Model.LabelNs.LineItem
            {
                Inline = false,
                Style = new Style(),
                Uid = Guid.NewGuid().ToString()
            };

            var contentItem = line;
            FillIdProperties(item, contentItem);
            // The position filled here is then overwritten by the line geometry computed below.
            PanMarkConvertHelper.FillPositionAndDimensions(item, contentItem);

            // The rectangle coordinates are in tenths of a millimetre (each is divided by 10
            // before the mm-to-inch conversion). A box that is narrower than it is tall becomes a
            // vertical line through its horizontal centre; otherwise it becomes a horizontal line
            // through its vertical centre.
            var aspectRatio = (item.Rect.Right - item.Rect.Left) / (item.Rect.Bottom - item.Rect.Top);
            if (aspectRatio < 1)
            {
                // Example: Left=0, Right=20, Top=0, Bottom=400 gives a ratio below 1, so X=X2 is 1
                // mm, Y runs from 0 to 40 mm, and the 2 mm box width becomes the line thickness.
                contentItem.X = PanMarkConvertHelper.ConvertMillisToInch((item.Rect.Left + (item.Rect.Right - item.Rect.Left) / 2) / 10);
                contentItem.X2 = contentItem.X;
                contentItem.Y = PanMarkConvertHelper.ConvertMillisToInch(item.Rect.Top / 10);
                contentItem.Y2 = PanMarkConvertHelper.ConvertMillisToInch(item.Rect.Bottom / 10);
                contentItem.Width = PanMarkConvertHelper.ConvertMillisToInch((item.Rect.Right - item.Rect.Left) / 10);
                // Width and Height both hold the line's thickness, not its length.
                contentItem.Height = contentItem.Width;
            }
            else
            {
                contentItem.X = PanMarkConvertHelper.ConvertMillisToInch(item.Rect.Left / 10);
                contentItem.X2 = PanMarkConvertHelper.ConvertMillisToInch(item.Rect.Right / 10);
                contentItem.Y = PanMarkConvertHelper.ConvertMillisToInch((item.Rect.Top + (item.Rect.Bottom - item.Rect.Top) / 2) / 10);
                contentItem.Y2 = contentItem.Y;
                // In the horizontal case the thickness is the box height, which is stored in Width
                // just as in the vertical branch.
                contentItem.Width = PanMarkConvertHelper.ConvertMillisToInch((item.Rect.Bottom - item.Rect.Top) / 10);
                contentItem.Height = contentItem.Width;
            }

            contentItem.Style.Stroke = ConvertLinePattern(item.Pattern);
            // The line color comes from the item's background color. The uint is reinterpreted as
            // an int with `unchecked`, so high-bit values become negative instead of throwing.
            contentItem.Style.Color = ColorConverterUtil.ConvertLegacyColor(unchecked((int)item.BackgroudColor));
            // The stroke width is clamped to at least 0.03. For example, a thickness of 0.01 gives
            // a stroke of 0.03.
            contentItem.Style.StrokeWidth = contentItem.Width.Value < 0.03 ? 0.03f : contentItem.Width.Value;
            return contentItem;
        }

        /// <summary>
        /// Returns "solid" for every pattern value passed in.
        /// </summary>
        protected string ConvertLinePattern(uint linePattern)
        {
            return "solid";
        }

        public void ConvertItem(int id, ODBCItem item, Document document, List<ContentItem> targetList)
        {
            // This is the same relative index as in the barcode overload: `id` minus (From - 1).
            var idx = id - (item.From - 1);
            var text = PanMarkOdbcHelper.ReadValueForOdbcItem(item, idx);
            // When the ODBC read gives null, nothing at all is added to the target list for this
            // item.
            if (text != null)
            {
                var textBoxItem = new BrilaRix.Model.LabelNs.TextboxItem
                {
                    Content = new List<Paragraph>(),
                    Inline = false,
                    Style = new Style(),
                    Uid = Guid.NewGuid().ToString()
                };

                var turningPoint = textBoxItem;

                FillIdProperties(item, turningPoint);
                PanMarkConvertHelper.FillPositionAndDimensions(item, turningPoint);
                PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, turningPoint.Style);
                PanMarkConvertHelper.FillAngleFromFontOrientation(item, turningPoint);
                PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(turningPoint);
                PanMarkConvertHelper.FillStyleWithVerticalPosition(turningPoint, item.Justify);
                // The text is split on CR and LF separately, so a CRLF pair produces an empty
                // entry. Empty entries are skipped, which means blank lines never become
                // paragraphs.
                var texts = text.Split('\r', '\n');
                foreach (var t in texts)
                    if (!string.IsNullOrEmpty(t))
                    {
                        var paragraph = new Paragraph
                        {
                            Content = new List<ContentItem>(),
                            Style = new Style(),
                            Uid = Guid.NewGuid().ToString()
                        };
                        PanMarkConvertHelper.FillStyleWithTextAlign(paragraph, item.Justify);
                        // The paragraph must be added before any text parts, because
                        // `BuildTextPartForParagraph` appends to the textbox's last paragraph.
                        turningPoint.Content.Add(paragraph);
                        // The wrap sequence marks where embedded images are. Text before the first
                        // marker is plain text, text between two markers is image data, and text
                        // after a closing marker is plain text again. For example, "ab<W>img<W>cd"
                        // gives the text "ab", an image built from "img", and then the text "cd".
                        if (t.Contains(PanMarkOdbcDataFormatter.ImageWrapSequence))
                        {
                            var done = false;
                            var remainingText = t;
                            while (!done)
                            {
                                var beforeImageText =
                                    remainingText.Substring(0, remainingText.IndexOf(PanMarkOdbcDataFormatter.ImageWrapSequence));
                                if (!string.IsNullOrEmpty(beforeImageText)) BuildTextPartForParagraph(turningPoint, item, beforeImageText);
                                remainingText = remainingText.Substring(remainingText.IndexOf(PanMarkOdbcDataFormatter.ImageWrapSequence) +
                                                                        PanMarkOdbcDataFormatter.ImageWrapSequence.Length);
                                // If no second marker follows, everything after the single marker
                                // is kept as text and the loop ends.
                                if (!remainingText.Contains(PanMarkOdbcDataFormatter.ImageWrapSequence))
                                {
                                    BuildTextPartForParagraph(turningPoint, item, remainingText);
                                    done = true;
                                }
                                else
                                {
                                    var imageBase64 =
                                        remainingText.Substring(0, remainingText.IndexOf(PanMarkOdbcDataFormatter.ImageWrapSequence));
                                    // The image height follows the ODBC item's font height, so the
                                    // picture sits inline at text size.
                                    var imageItem =
                                        BuildImageData(Encoding.Default.GetBytes(imageBase64), item.Font.Height, document);
                                    // Images are added straight to `paragraph`, which is the same
                                    // last paragraph that text parts go to, so text and images
                                    // keep their original order.
                                    paragraph.Content.Add(imageItem);
                                    remainingText = remainingText.Substring(remainingText.IndexOf(PanMarkOdbcDataFormatter.ImageWrapSequence) +
                                                                            PanMarkOdbcDataFormatter.ImageWrapSequence.Length);
                                    if (!remainingText.Contains(PanMarkOdbcDataFormatter.ImageWrapSequence))
                                    {
                                        if (!string.IsNullOrEmpty(remainingText)) BuildTextPartForParagraph(turningPoint, item, remainingText);
                                        done = true;
                                    }
                                }

                                // This stops the loop once the marker consumed the rest of the
                                // string, so an empty tail is never scanned again.
                                if (remainingText.Length == 0) done = true;
                            }
                        }
                        else
                        {
                            BuildTextPartForParagraph(turningPoint, item, t);
                        }
                    }

                targetList.Add(turningPoint);
            }
        }

        /// <summary>
        /// Requires that `textBoxItem` already has at least one paragraph, because `Last()` throws
        /// on an empty list. Spaces are replaced with character 160, the non-breaking space.
        /// Foreground, font and background all come from the source item.
        /// </summary>
        protected void BuildTextPartForParagraph(TextboxItem textBoxItem, GenericItem item, string text)
        {
            var paragraph = textBoxItem.Content.Last();
            var textPart = new TextPart
            {
                Text = text.Replace(' ', Convert.ToChar(160)),
                Style = new Style(),
                Uid = Guid.NewGuid().ToString()
            };
            paragraph.Content.Add(textPart);
            PanMarkConvertHelper.FillStyleWithForeGroudColor(item.ForgroundColor, textPart.Style);
            PanMarkConvertHelper.FillStyleWithFontProperties(textPart.Style, item.Font);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, textPart.Style);
        }

        /// <summary>
        /// Reads an MFC archive from `bytes` into a new `BitmapItem`, decodes the result to get its
        /// pixel size, and stores the bitmap as a document blob. Unlike the other builders, it does
        /// not call `FillIdProperties` and does not set a position.
        /// </summary>
        protected ImageItem BuildImageData(byte[] bytes, int fontSize, Document document)
        {
            var bitmapItem = new BitmapItem();
            using (var stream = new MemoryStream(bytes))
            {
                var archive = new MfcArchive(stream);
                bitmapItem.ReadBitmapData(bitmapItem, archive);
            }

            // As in the bitmap overload, the stored size is replaced by the decoded image's pixel
            // width and height.
            var mwidth = bitmapItem.Size.X;
            var mheight = bitmapItem.Size.Y;
            using (var stream = new MemoryStream(bitmapItem.Data))
            {
                var img = Image.FromStream(stream);
                mwidth = img.Width;
                mheight = img.Height;
            }

            // The font size is multiplied by about 4/3 and divided by about 96. For example, a
            // fontSize of 12 gives a height of about 0.1667.
            var height = Convert.ToSingle(fontSize * 1.3333333333 / 96.0000000000011);
            // The width keeps the image's aspect ratio. For example, a 100x50 pixel image with
            // height 0.1667 gets a width of about 0.3333.
            var width = Convert.ToSingle(height / mheight * mwidth);
            var blobId = DocumentUtil.GetInstance().AddImage(document, bitmapItem.Data);
            var image = new ImageItem
            {
                BlobId = blobId,
                OriginWidth = (float)mwidth,
                OriginHeight = (float)mheight,
                Inline = true,
                Style = new Style(),
                AspectRatio = false,
                FlipH = FlipFlags.FLIP_HORIZONTAL.Equals(bitmapItem.Flip) || FlipFlags.FLIP_BOTH.Equals(bitmapItem.Flip),
                FlipV = FlipFlags.FLIP_VERTICAL.Equals(bitmapItem.Flip) || FlipFlags.FLIP_BOTH.Equals(bitmapItem.Flip),
                Invert = InverseFlags.INVERSE_ON.Equals(bitmapItem.Inverse) ? 1 : 0,
                Width = width,
                Height = height,
                Uid = Guid.NewGuid().ToString()
            };
            return image;
        }

        /// <summary>
        /// Either finds or adds the series in the document for this label index, and returns only a
        /// holder that points to it by uid. No Id, position or style is copied from the source
        /// item.
        /// </summary>
        public ContentItem ConvertItem(int id, SeriesItem item, Document document)
        {
            var serieId = PanMarkSeriesHelper.Instance.GetOrAddSerieToDocument(id, item, document);
            var series = new SeriesHolder
            {
                SeriesUid = serieId,
                Uid = Guid.NewGuid().ToString()
            };
            return series;
        }

        public ContentItem ConvertItem(TextItem item, Document document)
        {
            var textBoxItem = new TextboxItem
            {
                Content = new List<Paragraph>(),
                Inline = false,
                Style = new Style(),
                Uid = Guid.NewGuid().ToString()
            };
            var contentItem = textBoxItem;
            // The wrap mode is stored as the lower-cased enum name, "wordwrap".
            contentItem.Style.WordWrap = WrapMode.WordWrap.ToString().ToLower();

            FillIdProperties(item, contentItem);
            PanMarkConvertHelper.FillPositionAndDimensions(item, contentItem);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, contentItem.Style);
            // As in the input overload, the angle is set before the dimensions are adjusted for
            // it.
            PanMarkConvertHelper.FillAngleFromFontOrientation(item, contentItem);
            PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(contentItem);
            PanMarkConvertHelper.FillStyleWithVerticalPosition(contentItem, item.Justify);
            // Uses the same CR/LF splitting as the ODBC overload, so empty lines are dropped.
            var texts = item.Text.Split('\r', '\n');
            foreach (var text in texts)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    var paragraph = new Paragraph
                    {
                        Content = new List<ContentItem>
                        {
                            new TextPart
                            {
                                // Spaces become non-breaking (character 160), the same as in
                                // `BuildTextPartForParagraph`.
                                Text = text.Replace(' ', Convert.ToChar(160)),
                                Style = new Style(),
                                Uid = Guid.NewGuid().ToString()
                            }
                        },
                        Style = new Style(),
                        Uid = Guid.NewGuid().ToString()
                    };
                    contentItem.Content.Add(paragraph);
                    PanMarkConvertHelper.FillStyleWithTextAlign(paragraph, item.Justify);
                    // Each paragraph has exactly one text part, so `ElementAt(0)` always refers to
                    // the part built just above.
                    PanMarkConvertHelper.FillStyleWithForeGroudColor(item.ForgroundColor, paragraph.Content.ElementAt(0).Style);
                    PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, paragraph.Content.ElementAt(0).Style);
                    PanMarkConvertHelper.FillStyleWithFontProperties(paragraph.Content.ElementAt(0).Style, item.Font);
                }
            }

            return contentItem;
        }

        /// <summary>
        /// This is a static readonly field, so it is initialized before `Instance` first uses it to
        /// lock.
        /// </summary>
        private static readonly object SyncRoot = new object();
    }
}
