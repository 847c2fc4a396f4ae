/*
 * Extends the object preview for input items. After the base class sizes the item, centres it and
 * gives it a border, this class ensures the first paragraph exists, is centred both ways and shows
 * the item's Name. When the item has no content, it builds a default Arial paragraph. The text
 * colour of that paragraph is the inverse of the item's background colour, so the text contrasts
 * with it.
 */
using System.Collections.Generic;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.Preview.Generators
{
    internal class InputItemPreviewGenerator : ObjectItemPreviewGenerator
    {
        protected PenUtil PenUtil = PenUtil.GetInstance();

        #region Overrides of AbstractGenerator

        public override Label GetLabel(ContentItem item, Size viewportSize, Unit unit)
        {
            var label = base.GetLabel(item, viewportSize, unit);
            // The base GetLabel puts exactly one prepared InputItem in FloatingObjects, so index 0
            // is that prepared item, not the caller's.
            var inputItem = (InputItem) label.FloatingObjects[0];
            if (inputItem.Content == null)
            {
                // A null list is replaced first, so the Count check below treats null and empty
                // the same way.
                inputItem.Content = new List<Paragraph>();
            }
            if (inputItem.Content.Count == 0)
            {
                inputItem.Content = new List<Paragraph>
                {
                    new Paragraph
                    {
                        Content = new List<ContentItem>
                            {
                                new TextPart
                                    {
                                        Text = inputItem.Name, 
                                        Style = new Style
                                        {
                                            FontFamily = "Arial", 
                                            Color = PenUtil.ConvertColorToString(PenUtil.InvertColor(PenUtil.GetColor(inputItem.Style.BackgroundColor)))
                                        },
                                    }
                            },
                    }
                };
            }
            var paragraph = inputItem.Content[0];
            if (paragraph.Style == null)
            {
                paragraph.Style = new Style();
            }
            // Alignment defaults apply only where the paragraph has none; values that are already
            // set are kept.
            if (string.IsNullOrEmpty(paragraph.Style.VerticalAlign))
            {
                paragraph.Style.VerticalAlign = "middle";
            }
            if (string.IsNullOrEmpty(paragraph.Style.TextAlign))
            {
                paragraph.Style.TextAlign = "center";
            }
            // Even when content already existed, its first text part is overwritten, so it shows
            // Name instead of its stored text.
            if (paragraph.Content != null && paragraph.Content.Count > 0)
            {
                (paragraph.Content[0] as TextPart).Text = inputItem.Name;
            }

            return label;
        }

        #endregion
    }
}
