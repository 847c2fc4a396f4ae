/*
 * Implements IContentItemVisitor with a visit method for each item kind that does nothing. A
 * visitor that handles only some item kinds can derive from it and override just those methods,
 * and every other item passed to it is ignored.
 */
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc.Utils
{
    /// <summary>
    /// All sixteen methods are virtual with empty bodies. Because the class is not abstract, an
    /// instance can also serve directly as a no-op visitor.
    /// </summary>
    public class ContentItemVisitorAdapter : IContentItemVisitor
    {
        public virtual void visitBarcodeItem(BarcodeItem item)
        {
        }

        public virtual void visitCellItem(CellItem item)
        {
        }

        public virtual void visitFloatingTextItem(FloatingTextItem item)
        {
        }

        public virtual void visitReferenceContentItem(ReferenceContentItem item)
        {
        }

        public virtual void visitImageItem(ImageItem item)
        {
        }

        public virtual void visitLineItem(LineItem item)
        {
        }

        public virtual void visitParagraph(Paragraph item)
        {
        }

        public virtual void visitSeriesHolder(SeriesHolder item)
        {
        }

        public virtual void visitTableItem(TableItem item)
        {
        }

        public virtual void visitTextPart(TextPart item)
        {
        }

        public virtual void visitRectangleItem(RectangleItem item)
        {
        }

        public virtual void visitTextboxItem(TextboxItem item)
        {
        }

        public virtual void visitCircleTextboxItem(CircleTextboxItem item)
        {
        }

        public virtual void visitDateItem(DateItem item)
        {
        }

        public virtual void visitInputItem(InputItem item)
        {
        }

        public virtual void visitVerticalTextboxItem(VerticalTextboxItem item)
        {
        }
    }
}
