/*
 * Builds a preview label that holds one rectangle fitted into the viewport. GetLabel scales the
 * item's size by a single factor until it fills the viewport on one axis and centres it on the
 * other. It writes that geometry onto the object returned by PrepareObjectForPreview, not onto the
 * incoming item. It then converts each border pen thickness for the target unit before wrapping
 * the object in a Label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Preview.Generators
{
    class RectanglePreviewGenerator : AbstractGenerator
    {
        protected override void ProcessViewportSize(ContentItem item, Size viewportSize, Unit unit)
        {}

        public override Label GetLabel(ContentItem item, Size viewportSize, Unit unit)
        {
            var rectangleItem = (RectangleItem)item;
            double width = item.Width ?? 2;
            double height = item.Height ?? 2;    
            double originalWidth = width,
                originalHeight = height;
            // item and rectangleItem are the same object, so a set Width is kept here; only a null
            // Width becomes viewport width minus the fallback 2.
            width = rectangleItem.Width ?? (viewportSize.Width - originalWidth);
            height = rectangleItem.Height ?? (viewportSize.Height - originalHeight);
            // Taking the smaller ratio keeps the aspect ratio and keeps both axes inside the
            // viewport. For example, a 20×20 item in a 100×50 viewport gives min(5, 2.5) = 2.5, so
            // it becomes 50×50.
            double scale = Math.Min(viewportSize.Width / width, viewportSize.Height / height);
            width *= scale;
            height *= scale;


            // In that example x = (100 − 50) / 2 = 25 and y = 0, so the slack is split evenly.
            double x = (viewportSize.Width - width) / 2;
            double y = (viewportSize.Height - height) / 2;

            var clonedRectangleItem = PrepareObjectForPreview(rectangleItem);

            clonedRectangleItem.X = Convert.ToSingle(x);
            clonedRectangleItem.Y = Convert.ToSingle(y);
            clonedRectangleItem.Width = Convert.ToSingle(width);
            clonedRectangleItem.Height = Convert.ToSingle(height);

            AdjustBorder(clonedRectangleItem, unit);

            return new Label
            {
                Style = new Style(),
                FloatingObjects = new List<ContentItem> {clonedRectangleItem}
            };
        }

        /// <summary>
        /// A null border or a null pen is skipped; each pen that is present has its Thickness
        /// replaced in place through ConvertLineWidth.
        /// </summary>
        private void AdjustBorder(RectangleItem clonedItem, Unit unit)
        {
            Border border = clonedItem.Border;
            if (border != null)
            {
                AdjustPen(border.LeftBorder, unit);
                AdjustPen(border.TopBorder, unit);
                AdjustPen(border.BottomBorder, unit);
                AdjustPen(border.RightBorder, unit);
            }
        }

        private void AdjustPen(Pen pen, Unit unit)
        {
            if (pen != null)
                pen.Thickness = ConvertLineWidth(pen.Thickness, unit);
        }
    }
}
