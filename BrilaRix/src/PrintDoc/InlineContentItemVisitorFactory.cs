/*
 * Hands out one shared factory. Each Create call builds a fresh
 * FixedPositionInlineContentItemRenderer over the given document, context and style. Flush acts
 * only on visitors that are InlineContentItemRendererVisitor instances.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc
{
    public class InlineContentItemVisitorFactory: IInlineContentItemVisitorFactory
    {
        protected static IInlineContentItemVisitorFactory Instance = new InlineContentItemVisitorFactory();

        public static IInlineContentItemVisitorFactory GetInstance()
        {
            return Instance;
        }


        public IContentItemVisitor Create(Document document, RenderingContext renderingContext, Style defStyle)
        {
            return new FixedPositionInlineContentItemRenderer(document, renderingContext, defStyle);
        }

        public void Flush(IContentItemVisitor visitor)
        {
            (visitor as InlineContentItemRendererVisitor)?.Flush();
        }
    }
}
