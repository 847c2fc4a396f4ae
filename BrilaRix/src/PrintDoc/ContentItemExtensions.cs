/*
 * Fills live values into label items before rendering: a date item's text part gets the newly
 * formatted current date, and an input item's placeholder text part gets the entered value. Both
 * work in place. FindTextPart locates the first text part whose text equals a placeholder string,
 * and the same item is returned. GetContentItem resolves a reference item to the Clone of the
 * document's referenced entry for its Ref.
 */
using System;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Utils;

namespace BrilaRix.PrintDoc
{
    public class ContentItemExtensions
    {
        public DateItem Evaluate(DateItem item)
        {
            string dateStr;
            return Evaluate(item, out dateStr);
        }

        /// <summary>
        /// Only dynamic items are re-dated. For a static item, dateStr ends as the matched text
        /// part's existing text, or stays null when no part matches FormatedString.
        /// </summary>
        public DateItem Evaluate(DateItem item, out string dateStr)
        {
            dateStr = null;

            if (item.Dynamic)
            {
                item.Date = DateTime.Now;
                dateStr = DateTimeUtils.Instance().Format(item.Date, item.Format, item.ChangeDateBy);
            }

            var textPart = FindTextPart(item, item.FormatedString);
            if (textPart != null)
            {
                if (dateStr != null)
                {
                    textPart.Text = dateStr;
                }
                else
                {
                    dateStr = textPart.Text;
                }
            }


            return item;
        }

        /// <summary>
        /// Does nothing when Value is null. Otherwise the first text part reading exactly Name is
        /// overwritten, so Name "Serial" with Value "A12" turns that part into "A12".
        /// </summary>
        public InputItem Evaluate(InputItem item)
        {
            if (item.Value != null)
            {
                var textPart = FindTextPart(item, item.Name);
                if (textPart != null)
                {
                    textPart.Text = item.Value;
                }
            }

            return item;
        }

        public ContentItem GetContentItem(Document doc, ReferenceContentItem refItem)
        {
            var contentItem = doc.ReferencedContentItems[refItem.Ref].Clone();
            return contentItem;
        }


        /// <summary>
        /// Paragraphs are scanned in order and the first TextPart whose text equals value exactly
        /// wins. Null is returned when Content is null or nothing matches, and value must be
        /// non-null once a TextPart is compared.
        /// </summary>
        protected TextPart FindTextPart(FloatingTextItem floatingTextItem, string value)
        {
            if (floatingTextItem.Content == null)
            {
                return null;
            }

            foreach (var paragraph in floatingTextItem.Content)
            {
                var textpart = paragraph.Content.Find(contentItem => contentItem is TextPart && value.Equals(((TextPart)contentItem).Text)) as TextPart;

                if (textpart != null)
                {
                    return textpart;
                }
            }

            return null;
        }
    }
}
