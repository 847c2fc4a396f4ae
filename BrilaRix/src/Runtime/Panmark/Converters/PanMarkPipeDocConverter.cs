/*
 * Turns a PanMark pipe document into a Project holding one new Document with one label per label
 * slot. Each label holds one paragraph, built in this order: an optional leading image, a spacer,
 * a text run, a spacer and a trailing image. Alignment, rotation, colors and font come from the
 * custom document whose one-based Id matches the slot, or from the main document when none
 * matches. The built labels are written into the new document's label list by id, and one shared
 * converter is exposed through Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Model.General;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkPipeDocConverter
    {
        private static readonly object SyncRoot = new object();

        private static volatile PanMarkPipeDocConverter _instance;
        private PanMarkPipeDocConverter()
        {
        }

        public static PanMarkPipeDocConverter Instance
        {
            get
            {
                // The null check runs again under the lock so that racing threads create only one
                // instance. The volatile field makes the outer read see a fully built object.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new PanMarkPipeDocConverter();
                    }
                }
                return _instance;
            }
        }

        public Project ConvertPanMarkDocument(PanMarkPipeDocument legacy, Format format)
        {
            Document document = DocumentGenerator.GenerateEmptyDocument(format);

            List<Label> labels = ConvertPanMarkPipe(legacy, document);
            SetupLabels(document.Labels, labels, legacy);

            Project project = new Project { Documents = new List<Document>() { document } };

            return project;
        }

        private void SetupLabels(List<Label> documentLabels, List<Label> legacyConvertedLabels, PanMarkPipeDocument legacy)
        {
            // One blank Label is appended for each missing slot. That is enough because
            // ConvertPanMarkPipe yields ids 0 to n-1 with no gaps. Example: with one existing
            // label, id 0 replaces it, and ids 1 and 2 each append a blank label and then replace
            // it. An id two or more past the end would still be out of range at the indexer.
            foreach (var x in legacyConvertedLabels.OrderBy((x) => x.Id.Value))
            {
                int id = x.Id.Value;
                var documentLabel = documentLabels.ElementAtOrDefault(id);
                if (documentLabel == null)
                {
                    documentLabels.Add(new Label());
                }
                documentLabels[id] = x;
            }
        }

        public List<Label> ConvertPanMarkPipe(PanMarkPipeDocument legacy, Document document)
        {
            List<Label> labels = new List<Label>();
            // Zero-based slot i uses the custom document with Id i + 1, or the main document if
            // there is none, so custom Id 1 styles label 0.
            for (int i = 0; i < legacy.LabelCount; i++)
            {
                PanMarkPipeDocument document1 = null;
                if (legacy.CustomDocuments != null)
                {
                    document1 = legacy.CustomDocuments.FirstOrDefault((x) => x.Id.Equals(i + 1));
                }
                if (document1 == null)
                {
                    document1 = legacy;
                }
                labels.Add(CreateLabelPrototype(i, document1, document));
            }
            // A LabelCount of zero or less still yields one label, with id 0, built from the main
            // document.
            if (labels.Count() == 0) { labels.Add(CreateLabelPrototype(0, legacy, document)); }
            return labels;
        }

        protected ImageItem BuildImageItem(PanMarkPipeDocument legacy, Document document)
        {
            int width = 0;
            int height = 0;

            // The DIB bytes are decoded only to read the pixel size. Bytes that are not a readable
            // image make Image.FromStream throw, and the callers here check ValidDIB before
            // calling.
            using (MemoryStream ms = new MemoryStream(legacy.DIB))
            {
                var img = Image.FromStream(ms);
                width = img.Width;
                height = img.Height;
            }

            float imageHeight;
            float imageWidth;

            // The height comes from the font height, and the width keeps the image's pixel aspect
            // ratio. Example in inches: Font.Height 12 gives 12 * 1.3333333333 / 96 ≈ 0.1667, and
            // a 200 by 100 pixel image then gets width 0.1667 / 100 * 200 ≈ 0.3333. In other units
            // the divisor 3.779528 gives a height of about 4.233 for the same font.
            if (document.Format.Unit == Unit.Inches)
            {
                imageHeight = Convert.ToSingle(legacy.Font.Height * 1.3333333333 / 96.0000000000011);
                imageWidth = Convert.ToSingle((imageHeight / height) * width);
            }
            else
            {
                imageHeight = Convert.ToSingle(legacy.Font.Height * 1.3333333333 / 3.779528);
                imageWidth = Convert.ToSingle((imageHeight / height) * width);
            }

            // The DIB is stored on the document through AddImage and referenced by the returned
            // id. Each image item gets a fresh Uid, so a leading and a trailing image are separate
            // items.
            var ImgItemUid = DocumentUtil.GetInstance().AddImage(document, legacy.DIB);
            var img_blob_item = new ImageItem()
            {
                BlobId = ImgItemUid,
                OriginWidth = width,
                OriginHeight = height,
                Inline = true,
                Style = new Style(),
                Height = imageHeight,
                Width = imageWidth,
                AspectRatio = false,
                Uid = Guid.NewGuid().ToString()
            };

            return img_blob_item;
        }

        protected Label CreateLabelPrototype(int id, PanMarkPipeDocument legacy, Document document)
        {
            Label label = new Label { Id = id, FloatingObjects = new List<ContentItem>(), InlineContent = new List<ContentItem>() };
            // The label style takes its direction from Rotate and its vertical alignment from
            // VJustify. The paragraph carries the horizontal alignment and background color, and
            // the text run repeats the background color and adds the foreground color and font.
            label.Style = new Style { Direction = PanMarkConvertHelper.ConvertRotateToDirection(legacy.Rotate), VerticalAlign = PanMarkConvertHelper.ConvertVerticalAlign(legacy.VJustify) };

            var para = new Paragraph { Content = new List<ContentItem>(), Style = new Style() };
            PanMarkConvertHelper.FillStyleWithTextAlign(para, legacy.HJustify);
            PanMarkConvertHelper.FillStyleWithBackColor(legacy.BackgroudColor, para.Style);

            if (legacy.Leading && legacy.ValidDIB)
            {
                var img_blob_item = BuildImageItem(legacy, document);
                para.Content.Add(img_blob_item);
            }

            // Both spacers depend only on Spaces and ValidDIB, not on Leading or Trailing. With a
            // valid image and a positive Spaces, a spacer sits on each side of the text even when
            // the image appears on only one side.
            if (legacy.Spaces > 0 && legacy.ValidDIB)
            {
                var rectangle = BuildRectangleForSpacing(legacy.Spaces, legacy.Format.Units);
                para.Content.Add(rectangle);
            }

            // Empty text adds no run. The paragraph is still added to the label even when it ends
            // up with no content.
            if (!string.IsNullOrEmpty(legacy.Text))
            {
                var textPart = new TextPart() { Text = legacy.Text, Uid = Guid.NewGuid().ToString(), Style = new Style() };
                para.Content.Add(textPart);
                PanMarkConvertHelper.FillStyleWithBackColor(legacy.BackgroudColor, textPart.Style);
                PanMarkConvertHelper.FillStyleWithForeGroudColor(legacy.ForgroundColor, textPart.Style);
                PanMarkConvertHelper.FillStyleWithFontProperties(textPart.Style, legacy.Font);
            }

            if (legacy.Spaces > 0 && legacy.ValidDIB)
            {
                var rectangle = BuildRectangleForSpacing(legacy.Spaces, legacy.Format.Units);
                para.Content.Add(rectangle);
            }

            if (legacy.Trailing && legacy.ValidDIB)
            {
                var img_blob_item = BuildImageItem(legacy, document);
                para.Content.Add(img_blob_item);
            }

            label.InlineContent.Add(para);

            return label;
        }

        /// <summary>
        /// The spacer is an inline rectangle whose width is Spaces converted to inches from the
        /// given units. No height or style is set on it.
        /// </summary>
        protected RectangleItem BuildRectangleForSpacing(double space, Units units)
        {
            return new RectangleItem()
            {
                Width = PanMarkConvertHelper.ConvertDimensionToInches(space, units),
                Uid = Guid.NewGuid().ToString(),
                Inline = true
            };
        }
    }
}
