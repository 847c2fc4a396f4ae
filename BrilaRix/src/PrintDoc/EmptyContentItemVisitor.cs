/*
 * Base visitor in which every visit method has an empty body, so a subclass overrides only the
 * virtual methods for the item kinds it handles and silently ignores all others.
 */
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc
{
    public abstract class EmptyContentItemVisitor : IContentItemVisitor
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

        /// <summary>
        /// Only plain textbox items reach this method; vertical and circle textboxes call their own
        /// empty methods, so overriding this one does not cover them.
        /// </summary>
        public virtual void visitTextboxItem(TextboxItem item)
        {
        }

        public void visitCircleTextboxItem(CircleTextboxItem item)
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
