/*
 * Visits floating text items. Before the base visitor handles an item, it gives that item
 * fixed-position treatment when the document fixes inline objects and the item has both
 * coordinates. That treatment adjusts the paragraph through FixedPositionUtil and then drops the
 * item's margins.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Font;
using BrilaRix.PrintDoc.Utils;

namespace BrilaRix.PrintDoc.Visitors
{
    public class FixedPositionFloatingContentItemVisitor : FloatingContentItemVisitor
    {
        protected FixedPositionUtil FixedPositionUtil = FixedPositionUtil.GetInstance();

        public FixedPositionFloatingContentItemVisitor(Document document, RenderingContext renderingContext, Style defStyle) : base(document, renderingContext, defStyle)
        {
        }

        public override void visitFloatingTextItem(FloatingTextItem item)
        {
            if (IsFixedPosition(item))
            {
                FixedPositionUtil.AdjustParagraphForFloat(item, _renderingContext, _document);

                if (item.Style != null && item.Style.Margins != null)
                {
                    // This changes the item's own style, so the margins stay removed for any later
                    // use of the item.
                    item.Style.Margins = null;
                }
            }

            base.visitFloatingTextItem(item);
        }

        protected bool IsFixedPosition(ContentItem item)
        {
            // Both X and Y must be set; if only one is set, the item is not treated as fixed.
            if (_document.IsInlineObjectsFixedPosition)
            {
                if (item.X != null)
                {
                    return item.Y != null;
                }
            }

            return false;
        }
    }
}
