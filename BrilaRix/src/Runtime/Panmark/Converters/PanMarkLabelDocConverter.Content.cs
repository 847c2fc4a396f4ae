/*
 * RTF DOM elements become the label model's inline content. getContent walks each paragraph and
 * its children. CreateParagraph appends every new Paragraph to the shared list as soon as it is
 * made, and CreateTextPart turns one run's format into a Style.
 */
using System;
using System.Collections.Generic;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using XDesigner.RTF;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public partial class PanMarkLabelDocConverter
    {
        /// <summary>
        /// Turns a label's RTF text into inline content: one Paragraph per RTF paragraph, and a new
        /// one after each line break, with the paragraph's alignment; one TextPart per text run,
        /// with the run's font, weight, slant, decoration and colour.
        /// </summary>
        protected void getContent(RTFDomElementList elements, List<ContentItem> inlineContent)
        {
            foreach (RTFDomElement element in elements)
            {
                var rtfParagraph = element as RTFDomParagraph;
                // Top-level elements that are not paragraphs are skipped, along with everything
                // inside them.
                if (rtfParagraph == null)
                {
                    continue;
                }
                Paragraph paragraph = CreateParagraph(rtfParagraph, inlineContent);
                foreach (RTFDomElement child in rtfParagraph.Elements)
                {
                    if (child is RTFDomLineBreak)
                    {
                        // Later runs go into the new Paragraph, which keeps the same alignment. A
                        // break at the end of a paragraph leaves an empty Paragraph behind.
                        paragraph = CreateParagraph(rtfParagraph, inlineContent);
                    }
                    else if (child is RTFDomText)
                    {
                        paragraph.Content.Add(CreateTextPart((RTFDomText)child));
                    }
                }
            }
        }

        private Paragraph CreateParagraph(RTFDomParagraph rtfParagraph, List<ContentItem> inlineContent)
        {
            // TextAlign is the alignment's enum name in lower case.
            var paragraph = new Paragraph
            {
                Content = new List<ContentItem>(),
                Style = new Style { TextAlign = rtfParagraph.Alignment.ToString().ToLower() },
                Uid = Guid.NewGuid().ToString()
            };
            // The paragraph is added before it has content, so the list stays in creation order
            // while the caller fills it through the returned reference.
            inlineContent.Add(paragraph);
            return paragraph;
        }

        private TextPart CreateTextPart(RTFDomText text)
        {
            RTFTextFormat format = text.Format;
            var style = new Style
            {
                FontSize = format.FontSize,
                FontWeight = format.Bold ? "bold" : "normal",
                FontStyle = format.Italic ? "italic" : "normal",
                TextDecoration = format.Underline && format.Strikeout ? "underline line-through"
                    : format.Underline ? "underline" : format.Strikeout ? "line-through" : "none"
            };
            if (format.FontName != null)
            {
                style.FontFamily = format.FontName;
            }
            // An empty colour leaves Color unset. Otherwise R=255, G=0, B=128 gives "#ff0080".
            if (!format.TextColor.IsEmpty)
            {
                style.Color = string.Format("#{0:x2}{1:x2}{2:x2}", format.TextColor.R, format.TextColor.G, format.TextColor.B);
            }
            return new TextPart { Text = text.Text, Style = style, Uid = Guid.NewGuid().ToString() };
        }
    }
}
