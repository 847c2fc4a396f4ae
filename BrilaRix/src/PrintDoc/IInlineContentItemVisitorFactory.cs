/*
 * Creates a content item visitor for a document, a rendering context and a default style, and
 * takes that visitor back through Flush.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc
{
    public interface IInlineContentItemVisitorFactory
    {
        IContentItemVisitor Create(Document document, RenderingContext renderingContext, Style defStyle);
        void Flush(IContentItemVisitor visitor);
    }
}
