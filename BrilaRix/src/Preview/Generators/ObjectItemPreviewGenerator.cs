/*
 * Previews a box-shaped item. It prepares an InputItem, sizes it to half the viewport in each
 * direction and centres it. It then makes sure the item has a border and converts the border's
 * units into the preview unit.
 */
using System.Collections.Generic;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Preview.Generators
{
    internal class ObjectItemPreviewGenerator : AbstractGenerator
    {
        protected BorderUtil BorderUtil = BorderUtil.GetInstance();
        protected PrintDoc.Gdi.PenUtil BorderPenUtil = PrintDoc.Gdi.PenUtil.GetInstance();

        #region Overrides of AbstractGenerator

        protected override void ProcessViewportSize(ContentItem item, Size viewportSize, Unit unit)
        {
        }

        public override Label GetLabel(ContentItem item, Size viewportSize, Unit unit)
        {
            // Every item is cast to InputItem here, so callers must pass one.
            var preparedItem = PrepareObjectForPreview((InputItem) item);
            preparedItem.Width = viewportSize.Width / 2;
            preparedItem.Height = viewportSize.Height / 2;
            // For example, an 80x40 viewport gives a 40x20 box at x 20, y 10.
            preparedItem.X = (viewportSize.Width - preparedItem.Width) / 2;
            preparedItem.Y = (viewportSize.Height - preparedItem.Height) / 2;
            if (preparedItem.Border == null)
            {
                // An item without a border gets a default black dashed border of width 1.
                preparedItem.Border = BorderUtil.CreateBorder(1, BorderPenUtil.CreateColor(System.Windows.Media.Colors.Black), PenPattern.Dashed);
            }
            // This runs for both default and existing borders, converting their values from points
            // into unit.
            BorderUtil.ConvertBorderUnitsFromPt(preparedItem.Border, unit);
            var label = new Label {FloatingObjects = new List<ContentItem> {preparedItem}, Style = new Style()};
            return label;
        }

        #endregion
    }
}
