/*
 * Converts legacy label records into model labels, either as a template table whose cells are
 * filled zone by zone or as inline paragraphs on the label itself. ConvertLegacyLabels numbers the
 * labels from 0 and passes one alignment Style to every label, so rotation and alignment read from
 * one content block carry over into later blocks that leave them blank. Each content value is
 * parsed by LegacyLabelContent into items, which GenerateParagraphsForContent turns into
 * paragraphs of text parts, images, barcodes and series holders. Series found along the way are
 * added once to document.Series. Alignment changes pass through rotation tables for 0, 90, 180 and
 * 270 degrees, and the converter is reached through a lazily created singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DbBootstrap.Migration.Model;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Legacy.Converters.Model;
using BrilaRix.Runtime.Legacy.Metadata;
using BrilaRix.Runtime.Legacy.Metadata.Model;
using Label = BrilaRix.Model.Label;

namespace BrilaRix.Runtime.Legacy.Converters
{
    public class LegacyLabelConverter
    {
        /// <summary>
        /// Lock object used only while creating the singleton in Instance.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Horizontal alignment values written to Style.TextAlign; FetchTextAlignment returns only
        /// these three.
        /// </summary>
        private const string TA_LEFT = "left";
        private const string TA_CENTER = "center";
        private const string TA_RIGHT = "right";

        /// <summary>
        /// Vertical alignment values written to Style.VerticalAlign; FetchVerticalAlignment returns
        /// only these three.
        /// </summary>
        private const string VA_TOP = "top";
        private const string VA_MIDDLE = "middle";
        private const string VA_BOTTOM = "bottom";

        /// <summary>
        /// volatile so that a thread reading a non-null reference outside the lock sees a fully
        /// constructed instance.
        /// </summary>
        private static volatile LegacyLabelConverter _instance;


        /// <summary>
        /// Private so the only way to get a converter is through Instance; the class holds no
        /// per-call fields, and all state is passed in as arguments.
        /// </summary>
        private LegacyLabelConverter()
        {
        }

        public static LegacyLabelConverter Instance
        {
            get
            {
                // The first check skips the lock once the instance exists; the second check inside
                // the lock stops two threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new LegacyLabelConverter();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Always returns at least one label. Ids are 0-based in list order, and metadata must be
        /// non-null because CreateEmptyLabel reads it even when there are no legacy labels.
        /// </summary>
        public List<Label> ConvertLegacyLabels(Labels legacyLabels, DalnetoMetadata metadata, Document document)
        {
            var labels = new List<Label>();
            // The Select lambda captures id and increments it once per label while AddRange
            // enumerates, so three legacy labels get ids 0, 1 and 2.
            var id = 0;
            if (legacyLabels != null && legacyLabels.LabelsList.Count > 0)
            {
                // This single Style is passed to every ConvertLegacyLabel call and is changed in
                // place by UpdateCurrentAligmentStyle. A label whose content has no rotation or
                // alignment attributes therefore inherits the values left by the previous one,
                // starting from direction 0, center and middle.
                var currentAlignmentSettings = new Style { Direction = 0, TextAlign = TA_CENTER, VerticalAlign = VA_MIDDLE };
                labels.AddRange(legacyLabels.LabelsList.Select(label => ConvertLegacyLabel(id++, label, metadata, document, currentAlignmentSettings)));
            }

            // if there were no legacy labels
            // OR
            // we need to generate an empty one for followup editing
            if (labels.Count == 0)
            {
                // ConvertLegacyLabel returns one label for each legacy label, so this point is
                // reached only when the input was null or empty, and id is then still 0.
                labels.Add(CreateEmptyLabel(id, metadata));
            }

            return labels;
        }

        /// <summary>
        /// For template-based metadata the converted table is added as the first floating object;
        /// ConvertLegacyLabel depends on it being at index 0 and casts it to TableItem.
        /// </summary>
        private Label CreateEmptyLabel(int id, DalnetoMetadata metadata)
        {
            var label = new Label
            {
                Id = id,
                FloatingObjects = new List<ContentItem>(),
                InlineContent = new List<ContentItem>(),
                Style = new Style()
            };
            if (metadata.IsTemplateBased())
            {
                label.FloatingObjects.Add(LegacyTableMetadataConverter.Instance.ConvertTableMetadata(metadata));
            }
            return label;
        }

        /// <summary>
        /// A null Content list and an empty one both count as empty.
        /// </summary>
        private bool IsEmptyLegacyLabel(DbBootstrap.Migration.Model.Label legacy)
        {
            if (legacy.Content != null)
            {
                return legacy.Content.Count.Equals(0);
            }
            return true;
        }
        
        /// <summary>
        /// An empty legacy label comes back as the bare result of CreateEmptyLabel. With template
        /// metadata every content block is routed to a table cell by ZoneId; otherwise only the
        /// first content block is used, as the label's inline content.
        /// </summary>
        protected Label ConvertLegacyLabel(int id, DbBootstrap.Migration.Model.Label legacy, DalnetoMetadata metadata, Document document, Style currentAlignmentSettings)
        {
            var label = CreateEmptyLabel(id, metadata);
            if (!IsEmptyLegacyLabel(legacy))
            {
                if (metadata.IsTemplateBased())
                {
                    // The cast relies on CreateEmptyLabel having put the table first for
                    // template-based metadata.
                    var table = (TableItem) label.FloatingObjects.ElementAt(0);

                    foreach (var content in legacy.Content)
                    {
                        var zoneId = content.ZoneId;
                        var cell = FindCellItemCorrespondingToZone(zoneId, table);
                        // Alignment is updated before the cell lookup, so a block whose zone has
                        // no matching cell still changes the alignment used by later blocks and
                        // labels.
                        UpdateCurrentAligmentStyle(currentAlignmentSettings, content);
                        if (cell != null)
                        {
                            // The values are copied rather than sharing the settings object, so
                            // later updates to the shared settings do not reach this cell.
                            cell.Style.TextAlign = currentAlignmentSettings.TextAlign;
                            cell.Style.VerticalAlign = currentAlignmentSettings.VerticalAlign;
                            cell.Style.Direction = currentAlignmentSettings.Direction;
                            // Passing the cell makes the new paragraphs take the TextAlign just
                            // copied onto the cell.
                            cell.Content = GenerateParagraphsForContent(content, metadata, label, cell, document)
                                .ToList();

                            if (cell.Content.Count == 1)
                            {
                                // check if the only object stored is a single image
                                var soleParagrap = cell.Content.ElementAt(0);
                                if (soleParagrap.Content.Count == 1 && soleParagrap.Content.ElementAt(0) is ImageItem)
                                {
                                    var soleObject = soleParagrap.Content.ElementAt(0) as ImageItem;
                                    // A single-space text part is inserted before the lone image.
                                    // It takes its font from the image style's Id and its
                                    // alignment and direction from the paragraph.
                                    var emptyTextContent = new TextPart
                                    {
                                        Style = new Style
                                        {
                                            Id = soleObject.Style.Id
                                        },
                                        Text = " "
                                    };
                                    FillStyleWithFontProperties(emptyTextContent.Style, metadata);
                                    FillStyleWithParagraphProperties(emptyTextContent.Style, soleParagrap);
                                    soleParagrap.Content.Insert(0, emptyTextContent);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //inline content, the value of the texts inside of the labels themselves
                    var content = legacy.Content.ElementAt(0);
                    // The settings are updated from this block before they are copied onto the
                    // label style, so the label reflects this block's rotation and alignment.
                    UpdateCurrentAligmentStyle(currentAlignmentSettings, content);

                    // The wire-mode flag is read from this first content block only.
                    SetupLabelWireMode(content, label);
                    SetupLabelTextDirection(currentAlignmentSettings, label);

                    // Passing a null cell makes the paragraphs take label.Style.TextAlign, so
                    // SetupLabelTextDirection has to run before this call.
                    label.InlineContent =
                        new List<ContentItem>(GenerateParagraphsForContent(content, metadata, label, null, document));
                }
            }
            return label;
        }

        /// <summary>
        /// Order matters here. A new rotation first remaps the alignments already held, and then
        /// any horizontal and vertical values from this block are mapped through the new rotation.
        /// Blank attributes leave the settings unchanged.
        /// </summary>
        private void UpdateCurrentAligmentStyle(Style currentAlignmentSettings, Content content)
        {
            if (!string.IsNullOrWhiteSpace(content.RotationAngle))
            {
                var oldRotationSetting = currentAlignmentSettings.Direction;
                // Convert.ToInt32 throws on text that is not an integer. An angle other than 0,
                // 90, 180 or 270 is stored, but none of the remapping switches has a case for it,
                // so the alignments then stay as they are.
                currentAlignmentSettings.Direction = Convert.ToInt32(content.RotationAngle);
                ChangeAlignmentsAccordingToRotation(currentAlignmentSettings, oldRotationSetting.Value);
            }

            if (!string.IsNullOrWhiteSpace(content.HorizontalAlign))
            {
                var textAlignment = FetchTextAlignment(content.HorizontalAlign);
                ChangeHorizontalAlignmentAccordingToRotation(currentAlignmentSettings, textAlignment);
            }

            if (!string.IsNullOrWhiteSpace(content.VerticalAlign))
            {
                var vAlignment = FetchVerticalAlignment(content.VerticalAlign);
                ChangeVerticalAlignmentAccordingToRotation(currentAlignmentSettings, vAlignment);
            }
        }

        /// <summary>
        /// Nothing changes when the direction is the same as before. The remapping depends only on
        /// the turn. A half turn (0↔180, 90↔270) mirrors both axes: left↔right and top↔bottom, with
        /// center and middle kept. A quarter turn one way (0→90, 90→180, 180→270, 270→0) maps the
        /// old vertical value onto TextAlign (top→right) and the old horizontal value onto
        /// VerticalAlign (left→top). The opposite quarter turn maps top→left and left→bottom. For
        /// example, 0 to 90 with left/top becomes right/top. Any value that matches neither of the
        /// first two tests maps to the third option.
        /// </summary>
        private void ChangeAlignmentsAccordingToRotation(Style style, int oldRotationSetting)
        {
            var oldTextAlign = style.TextAlign;
            var oldVerticalAlign = style.VerticalAlign;
            if (!oldRotationSetting.Equals(style.Direction))
            {
                switch (oldRotationSetting)
                {
                    case 0://rotto da 0 a...
                        switch (style.Direction)
                        {
                            case 90://...90
                                style.TextAlign = VA_TOP.Equals(oldVerticalAlign) ? TA_RIGHT : VA_MIDDLE.Equals(oldVerticalAlign) ? TA_CENTER : TA_LEFT;
                                style.VerticalAlign = TA_LEFT.Equals(oldTextAlign) ? VA_TOP : TA_CENTER.Equals(oldTextAlign) ? VA_MIDDLE : VA_BOTTOM;
                                break;
                            case 180://...180
                                style.TextAlign = TA_LEFT.Equals(oldTextAlign) ? TA_RIGHT : TA_CENTER.Equals(oldTextAlign) ? TA_CENTER : TA_LEFT;
                                style.VerticalAlign = VA_TOP.Equals(oldVerticalAlign) ? VA_BOTTOM : VA_MIDDLE.Equals(oldVerticalAlign) ? VA_MIDDLE : VA_TOP;
                                break;
                            case 270://...270
                                style.TextAlign = VA_TOP.Equals(oldVerticalAlign) ? TA_LEFT : VA_MIDDLE.Equals(oldVerticalAlign) ? TA_CENTER : TA_RIGHT;
                                style.VerticalAlign = TA_LEFT.Equals(oldTextAlign) ? VA_BOTTOM : TA_CENTER.Equals(oldTextAlign) ? VA_MIDDLE : VA_TOP;
                                break;
                        }
                        break;
                    case 90://rotto da 90 a...                                      
                        switch (style.Direction)
                        {
                            case 0://...0
                                style.TextAlign = VA_TOP.Equals(oldVerticalAlign) ? TA_LEFT : VA_MIDDLE.Equals(oldVerticalAlign) ? TA_CENTER : TA_RIGHT;
                                style.VerticalAlign = TA_LEFT.Equals(oldTextAlign) ? VA_BOTTOM : TA_CENTER.Equals(oldTextAlign) ? VA_MIDDLE : VA_TOP;
                                break;
                            case 180://...180
                                style.TextAlign = VA_TOP.Equals(oldVerticalAlign) ? TA_RIGHT : VA_MIDDLE.Equals(oldVerticalAlign) ? TA_CENTER : TA_LEFT;
                                style.VerticalAlign = TA_LEFT.Equals(oldTextAlign) ? VA_TOP : TA_CENTER.Equals(oldTextAlign) ? VA_MIDDLE : VA_BOTTOM;
                                break;
                            case 270://...270                                    
                                style.TextAlign = TA_LEFT.Equals(oldTextAlign) ? TA_RIGHT : TA_CENTER.Equals(oldTextAlign) ? TA_CENTER : TA_LEFT;
                                style.VerticalAlign = VA_TOP.Equals(oldVerticalAlign) ? VA_BOTTOM : VA_MIDDLE.Equals(oldVerticalAlign) ? VA_MIDDLE : VA_TOP;
                                break;
                        }
                        break;
                    case 180://rotto da 180 a...                               
                        switch (style.Direction)
                        {
                            case 0://...0
                                style.TextAlign = TA_LEFT.Equals(oldTextAlign) ? TA_RIGHT : TA_CENTER.Equals(oldTextAlign) ? TA_CENTER : TA_LEFT;
                                style.VerticalAlign = VA_TOP.Equals(oldVerticalAlign) ? VA_BOTTOM : VA_MIDDLE.Equals(oldVerticalAlign) ? VA_MIDDLE : VA_TOP;
                                break;
                            case 90://...90
                                style.TextAlign = VA_TOP.Equals(oldVerticalAlign) ? TA_LEFT : VA_MIDDLE.Equals(oldVerticalAlign) ? TA_CENTER : TA_RIGHT;
                                style.VerticalAlign = TA_LEFT.Equals(oldTextAlign) ? VA_BOTTOM : TA_CENTER.Equals(oldTextAlign) ? VA_MIDDLE : VA_TOP;
                                break;
                            case 270://...270 
                                style.TextAlign = VA_TOP.Equals(oldVerticalAlign) ? TA_RIGHT : VA_MIDDLE.Equals(oldVerticalAlign) ? TA_CENTER : TA_LEFT;
                                style.VerticalAlign = TA_LEFT.Equals(oldTextAlign) ? VA_TOP : TA_CENTER.Equals(oldTextAlign) ? VA_MIDDLE : VA_BOTTOM;
                                break;
                        }
                        break;
                    case 270:
                        switch (style.Direction)//rotto da 270 a...
                        {
                            case 0://...0
                                style.TextAlign = VA_TOP.Equals(oldVerticalAlign) ? TA_RIGHT : VA_MIDDLE.Equals(oldVerticalAlign) ? TA_CENTER : TA_LEFT;
                                style.VerticalAlign = TA_LEFT.Equals(oldTextAlign) ? VA_TOP : TA_CENTER.Equals(oldTextAlign) ? VA_MIDDLE : VA_BOTTOM;
                                break;
                            case 90://...90
                                style.TextAlign = TA_LEFT.Equals(oldTextAlign) ? TA_RIGHT : TA_CENTER.Equals(oldTextAlign) ? TA_CENTER : TA_LEFT;
                                style.VerticalAlign = VA_TOP.Equals(oldVerticalAlign) ? VA_BOTTOM : VA_MIDDLE.Equals(oldVerticalAlign) ? VA_MIDDLE : VA_TOP;
                                break;
                            case 180://...180
                                style.TextAlign = VA_TOP.Equals(oldVerticalAlign) ? TA_LEFT : VA_MIDDLE.Equals(oldVerticalAlign) ? TA_CENTER : TA_RIGHT;
                                style.VerticalAlign = TA_LEFT.Equals(oldTextAlign) ? VA_BOTTOM : TA_CENTER.Equals(oldTextAlign) ? VA_MIDDLE : VA_TOP;
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The incoming value is given in unrotated terms. At 0 it is stored as is, at 180 it is
        /// mirrored, and at 90 or 270 it lands on TextAlign instead. For example, "top" becomes
        /// right at 90, bottom at 180 and left at 270. A null direction or any other angle leaves
        /// the style unchanged.
        /// </summary>
        private void ChangeVerticalAlignmentAccordingToRotation(Style style, string vAlignment)
        {
            if (style.Direction != null)
                switch (style.Direction.Value)
                {
                    case 0:
                        style.VerticalAlign = vAlignment;
                        break;
                    case 90:
                        style.TextAlign = VA_TOP.Equals(vAlignment) ? TA_RIGHT : VA_MIDDLE.Equals(vAlignment) ? TA_CENTER : TA_LEFT;
                        break;
                    case 180:
                        style.VerticalAlign = VA_TOP.Equals(vAlignment) ? VA_BOTTOM : VA_MIDDLE.Equals(vAlignment) ? VA_MIDDLE : VA_TOP;
                        break;
                    case 270:
                        style.TextAlign = VA_TOP.Equals(vAlignment) ? TA_LEFT : VA_MIDDLE.Equals(vAlignment) ? TA_CENTER : TA_RIGHT;
                        break;
                }

        }

        /// <summary>
        /// Mirror of the vertical case: at 90 or 270 the horizontal value lands on VerticalAlign.
        /// For example, "left" becomes top at 90, right at 180 and bottom at 270. Other angles
        /// change nothing.
        /// </summary>
        private void ChangeHorizontalAlignmentAccordingToRotation(Style style, string textAlignment)
        {
            if (style.Direction != null)
                switch (style.Direction.Value)
                {
                    case 0:
                        style.TextAlign = textAlignment;
                        break;
                    case 90:
                        style.VerticalAlign = TA_LEFT.Equals(textAlignment) ? VA_TOP : TA_CENTER.Equals(textAlignment) ? VA_MIDDLE : VA_BOTTOM;
                        break;
                    case 180:
                        style.TextAlign = TA_LEFT.Equals(textAlignment) ? TA_RIGHT : TA_CENTER.Equals(textAlignment) ? TA_CENTER : TA_LEFT;
                        break;
                    case 270:
                        style.VerticalAlign = TA_LEFT.Equals(textAlignment) ? VA_BOTTOM : TA_CENTER.Equals(textAlignment) ? VA_MIDDLE : VA_TOP;
                        break;
                }

        }
        
        /// <summary>
        /// WireMode becomes true only for the exact text "1", and false for any other non-blank
        /// value. A blank value leaves the label's existing WireMode untouched.
        /// </summary>
        private void SetupLabelWireMode(Content content, Label label)
        {
            if (!string.IsNullOrWhiteSpace(content.Wm))
            {
                label.WireMode = "1".Equals(content.Wm);
            }
        }

        /// <summary>
        /// Copies the current values from the shared settings into the label's own Style, so later
        /// changes to the settings do not reach the label.
        /// </summary>
        private void SetupLabelTextDirection(Style style, Label label)
        {
            label.Style.Direction = style.Direction;
            label.Style.TextAlign = style.TextAlign;
            label.Style.VerticalAlign = style.VerticalAlign;
        }
        
        /// <summary>
        /// Cell paragraphs follow the cell's alignment, and inline paragraphs follow the label's.
        /// </summary>
        private string GetTextAlignmentForParagraph(Label label, CellItem cell)
        {
            return cell == null ? label.Style.TextAlign :
                                   cell.Style.TextAlign;
        }
        
        /// <summary>
        /// Returns an empty list when the parsed value has no items. When metadata is
        /// template-based and an image item occurs, cell must be non-null, because its Id, Style
        /// and size are read. The document is read for its unit and receives any new series.
        /// </summary>
        public List<Paragraph> GenerateParagraphsForContent(Content content,
            DalnetoMetadata metadata,
            Label label,
            CellItem cell,
            Document document)
        {

            List<Paragraph> paragraphs = new List<Paragraph>();
            var legacyLabelContent = new LegacyLabelContent(content.Value);
            if (legacyLabelContent.Items.Count > 0)
            {
                foreach (var item in legacyLabelContent.Items)
                {
                    // Every item goes into the last paragraph. The first paragraph is created
                    // lazily on the first item, so even a leading return item leaves an empty
                    // first paragraph before the new one.
                    var paragraph = paragraphs.LastOrDefault();
                    if (paragraph == null)
                    {
                        paragraph = CreateEmptyParagraph(GetTextAlignmentForParagraph(label, cell));
                        paragraphs.Add(paragraph);
                    }

                    // A return item starts a new paragraph for the items after it. For example,
                    // text "A", return, text "B" gives two paragraphs.
                    if (item is RetContentItem)
                    {
                        var emptyPara = CreateEmptyParagraph(GetTextAlignmentForParagraph(label, cell));
                        paragraphs.Add(emptyPara);
                    }
                    else if (item is EotContentItem)
                    {
                        // An end item stops parsing, and any items after it are dropped.
                        break;
                    }
                    else if (item is TextContentItem)
                    {
                        var ttex = item as TextContentItem;

                        var textPart = paragraph.Content.LastOrDefault();
                        // Consecutive text items with the same font id are joined into one
                        // TextPart. A different font, or a non-text last item such as an image,
                        // starts a new part. For example, "Ab" and "c" in font 3 give "Abc", and a
                        // following item in font 5 starts a new part.
                        if (! (textPart is TextPart && textPart.Style.Id.Equals(ttex.FontId)))
                        {
                            textPart = new TextPart
                            {
                                Style = new Style { Id = ttex.FontId },
                                Text = string.Empty,
                                Uid = Guid.NewGuid().ToString()
                            };
                            // The font comes from metadata through the style Id, and the alignment
                            // comes from the paragraph. CreateEmptyParagraph sets only TextAlign
                            // on the paragraph style.
                            FillStyleWithFontProperties(textPart.Style, metadata);
                            FillStyleWithParagraphProperties(textPart.Style, paragraph);
                            paragraph.Content.Add(textPart);
                        }
                        ((TextPart)textPart).Text += ttex.Text;
                    }
                    else if (item is ImageContentItem)
                    {
                        var imageContentItem = item as ImageContentItem;
                        // The image and its font are looked up by id, and both results are passed
                        // to the image converter together with the metadata format.
                        var imageMetadata = metadata.Images.Find(x => x.Id.Equals(imageContentItem.ImageId));
                        var fontMetadata = metadata.Fonts.Find(x => x.Id.Equals(imageContentItem.FontId));
                        var image = LegacyImageMetadataConverter.Instance.ConvertImageMetadata(fontMetadata, imageMetadata, metadata.Format);
                        // Sizing applies only to template tables, and the cell metadata is found
                        // through the cell's Id. A header cell makes the image fill the cell, with
                        // width and height swapped when the cell is rotated 90 or 270.
                        if (metadata.IsTemplateBased())
                        {
                            var cellMetadata = metadata.Table.RootCell.FindNodeById(cell.Id.Value);
                            if (cellMetadata.Header)
                            {
                                if (cell.Style.Direction.Equals(90) || cell.Style.Direction.Equals(270))
                                {
                                    image.Width = cell.Height;
                                    image.Height = cell.Width;
                                }
                                else
                                {
                                    image.Height = cell.Height;
                                    image.Width = cell.Width;
                                }
                            }
                            else if (cellMetadata.Image)
                            {
                                // In an image cell, the first value is OriginHeight times a fixed
                                // factor that depends on the document unit. The second value is
                                // the first times OriginWidth/OriginHeight, which keeps the aspect
                                // ratio. For example, a first value of 10 with an origin of 40
                                // wide by 20 high gives 10 / 20 * 40 = 20.
                                float cssImageWidthInPixels = 0;
                                float cssImageHeightInPixels = 0;
                                if (document.Format.Unit == Unit.Millimeters)
                                {
                                    cssImageWidthInPixels = Convert.ToSingle(image.OriginHeight * 1.3333333333 / 96.0000000000011);
                                    var c1 = cssImageWidthInPixels;
                                    var c2 = c1 / image.OriginHeight;
                                    var c3 = c2 * image.OriginWidth;
                                    cssImageHeightInPixels =  Convert.ToSingle(c3);
                                }
                                else
                                {
                                    var c1 = image.OriginHeight * 1.3333333333 / 3.779528;
                                    cssImageWidthInPixels = Convert.ToSingle(c1);
                                    var c2 = cssImageWidthInPixels / image.OriginHeight;
                                    var c3 = c2 * image.OriginWidth;
                                    cssImageHeightInPixels = Convert.ToSingle(c3);
                                }

                                image.Width = cssImageWidthInPixels;
                                image.Height = cssImageHeightInPixels;
                                // In an unrotated cell the values are swapped, so Width follows
                                // OriginWidth and Height follows OriginHeight. In a cell rotated
                                // 90 or 270 they are kept as assigned, which puts the width on the
                                // vertical axis.
                                if (cell.Style.Direction.Equals(90) || cell.Style.Direction.Equals(270))
                                {
                                    image.Width = cssImageWidthInPixels;
                                    image.Height = cssImageHeightInPixels;
                                }
                                else
                                {
                                    image.Width = cssImageHeightInPixels;
                                    image.Height = cssImageWidthInPixels;
                                }
                            }
                        }
                        // The font style is filled after sizing, and the image is appended to the
                        // current paragraph.
                        FillStyleWithFontProperties(image.Style, metadata);
                        paragraph.Content.Add(image);
                    }
                    else if (!(item is FlagContentItem))
                    {
                        if (item is BarcodeContentItem)
                        {
                            var barcodeContentItem = item as BarcodeContentItem;
                            // The barcode object from metadata whose Id matches is added to the
                            // paragraph as found.
                            var barcodeItem = metadata.Barcodes.Find(x => x.Id.Equals(barcodeContentItem.BarcodeId));
                            paragraph.Content.Add(barcodeItem);
                        }
                        else if (item is SeriesContentItem)
                        {
                            var seriesItem = item as SeriesContentItem;
                            var seriesMetadata = metadata.Series.Find(x => x.Uid.Equals(seriesItem.SeriesId));
                            // The paragraph holds only a SeriesHolder that points to the series by
                            // Uid and has a fresh Uid of its own. The converted series itself
                            // lives in document.Series.
                            var seriesHolder = new SeriesHolder
                            {
                                SeriesUid = seriesMetadata.Uid.ToString(),
                                Uid = Guid.NewGuid().ToString()
                            };
                            var series = LegacySeriesMetadataConverter.Instance.ConvertSeriesMetadata(seriesMetadata);
                            
                            //the ids are reset, so we need to check them in order to make no duplicates in document.Series
                            if (document.Series.Find( x => x.Uid.Equals(seriesItem.SeriesId.ToString())) == null)
                            {
                                // LabelIdx records the label being converted when this series is
                                // first met. Later references keep the entry already stored.
                                series.LabelIdx = label.Id.Value;
                                document.Series.Add(series);
                            }

                            // A barcode series takes as its object the barcode named by its first
                            // inner barcode item. Its font comes from that item when the converter
                            // left Style null. A text series takes its font from its first inner
                            // text item instead.
                            if (seriesMetadata.IsBarcode)
                            {
                                var barcodeSource = seriesItem.InnerItems.Find(x => x is BarcodeContentItem) as BarcodeContentItem;
                                series.SeriesObject = metadata.Barcodes.Find(x => x.Id.Equals(barcodeSource.BarcodeId));

                                //the font
                                if (series.Style == null)
                                {
                                    series.Style = new Style {Id = barcodeSource.FontId};
                                    FillStyleWithFontProperties(series.Style, metadata);
                                }
                            }
                            else if (series.Style == null)
                            {
                                var textItem = seriesItem.InnerItems.Find(x => x is TextContentItem) as TextContentItem;
                                series.Style = new Style {Id = textItem.FontId};
                                FillStyleWithFontProperties(series.Style, metadata);
                            }
                            paragraph.Content.Add(seriesHolder);
                        }
                    }
                }
            }
            return paragraphs;
        }

        /// <summary>
        /// Flattens the cell rows, skipping null rows and null cells, and returns the first cell
        /// whose Id equals zoneId, or null when no cell matches.
        /// </summary>
        protected CellItem FindCellItemCorrespondingToZone(int zoneId, TableItem table)
        {
            return table.Cells
                .Where(cellRow => cellRow != null)
                .SelectMany(cellRow => cellRow, (cellRow, cell) => cell)
                .FirstOrDefault(cell => cell != null && cell.Id.Equals(zoneId));
        }

        /// <summary>
        /// Blank or "1" gives center, "0" gives left, and any other text gives right. For example,
        /// "2" or "x" both give right.
        /// </summary>
        protected string FetchTextAlignment(string legacyTextAlignment)
        {
            string textAlignment;
            if (string.IsNullOrWhiteSpace(legacyTextAlignment) || "1".Equals(legacyTextAlignment))
            {
                textAlignment = TA_CENTER;
            }
            else if ("0".Equals(legacyTextAlignment))
            {
                textAlignment = TA_LEFT;
            }
            else
            {
                textAlignment = TA_RIGHT;
            }

            return textAlignment;
        }

        /// <summary>
        /// Blank or "1" gives middle, "0" gives top, and any other text gives bottom.
        /// </summary>
        protected string FetchVerticalAlignment(string legacyVerticalAlignment)
        {
            string vAlignment;
            if (string.IsNullOrWhiteSpace(legacyVerticalAlignment) || "1".Equals(legacyVerticalAlignment))
            {
                vAlignment = VA_MIDDLE;
            }
            else if ("0".Equals(legacyVerticalAlignment))
            {
                vAlignment = VA_TOP;
            }
            else
            {
                vAlignment = VA_BOTTOM;
            }
            return vAlignment;
        }
        


        /// <summary>
        /// Only TextAlign is set on the paragraph style. Text parts copy VerticalAlign and
        /// Direction from it as they are.
        /// </summary>
        private Paragraph CreateEmptyParagraph(string textAlign)
        {
            var para = new Paragraph();
            para.Style = new Style {TextAlign = textAlign};
            para.Content = new List<ContentItem>();
            return para;
        }


        /// <summary>
        /// The font whose Id matches style.Id is passed to LegacyFontMetadataConverter as found,
        /// null included when no font has that id.
        /// </summary>
        protected void FillStyleWithFontProperties(Style style, DalnetoMetadata metadata)
        {
            var fontMetadataItem = metadata.Fonts.Find(x => x.Id.Equals(style.Id));
            LegacyFontMetadataConverter.Instance.FillStyleWithFontMetadata(style, fontMetadataItem);
        }

        /// <summary>
        /// Copies the paragraph's alignment and direction onto a text part's style, so the part
        /// matches its paragraph.
        /// </summary>
        protected void FillStyleWithParagraphProperties(Style style, Paragraph paragraph)
        {
            style.TextAlign = paragraph.Style.TextAlign;
            style.VerticalAlign = paragraph.Style.VerticalAlign;
            style.Direction = paragraph.Style.Direction;
        }
    }
}
