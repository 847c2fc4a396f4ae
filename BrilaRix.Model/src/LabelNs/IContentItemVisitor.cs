/*
 * Visitor over label content items, with one visit method for each concrete item type. Each item
 * can dispatch to its own handler without type checks on the caller's side.
 */
namespace BrilaRix.Model.LabelNs
{
	public interface IContentItemVisitor
	{
        /// <summary>
        /// A new item type needs a method here, and every implementer of this interface must then
        /// add it.
        /// </summary>
        void visitBarcodeItem(BarcodeItem item);
        void visitCellItem(CellItem item);
        void visitFloatingTextItem(FloatingTextItem item);
        void visitReferenceContentItem(ReferenceContentItem item);
        void visitImageItem(ImageItem item);
        void visitLineItem(LineItem item);
        void visitParagraph(Paragraph item);
        void visitSeriesHolder(SeriesHolder item);
        void visitTableItem(TableItem item);
        void visitTextPart(TextPart item);
        void visitRectangleItem(RectangleItem item);
		void visitTextboxItem(TextboxItem item);
        void visitCircleTextboxItem(CircleTextboxItem item);
        void visitDateItem(DateItem item);
        void visitInputItem(InputItem item);
        void visitVerticalTextboxItem(VerticalTextboxItem item);
	}
}
