/*
 * Visitor that flattens paragraph text into Result by appending each text part's text and then " *
 * " after each paragraph; paragraphs "a" and "b" yield "a * b * ".
 */
using System.Linq;
using System.Text;
using BrilaRix.PrintDoc.Utils;

namespace BrilaRix.Model.LabelNs
{
    public class TextPartStringBuilder : ContentItemVisitorAdapter
    {
        public StringBuilder Result { get; private set; }

        public TextPartStringBuilder()
        {
            Result = new StringBuilder();
        }

        public override void visitParagraph(Paragraph item)
        {
            // A paragraph with null content is skipped entirely and adds no separator.
            if (item.Content == null) return;

            item.Content.ForEach(i => i.accept(this));
            Result.Append(" * ");
        }

        public override void visitTextPart(TextPart item)
        {
            if (item == null) return;

            Result.Append(item.Text);
        }
    }
}
