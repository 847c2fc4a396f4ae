/*
 * Previews a line as a horizontal stroke through the middle of the viewport. The stroke width is
 * converted with ConvertLineWidth. If that width exceeds the viewport height, ProcessViewportSize
 * raises the height to the width plus a small extra measure.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using System.Collections.Generic;

namespace BrilaRix.Preview.Generators
{
    internal class LinePreviewGenerator : AbstractGenerator
    {
        protected override void ProcessViewportSize(ContentItem item, Size viewportSize, Unit unit)
        {
            var height = ConvertLineWidth(item.Style.StrokeWidth, unit);
            if (height > viewportSize.Height)
            {
                // The new height is the converted width plus ConvertMeasure(2, unit, "px").
                viewportSize.Height = (float) (height + MeasureUtil.GetInstance().ConvertMeasure(2, unit, "px"));
            }
        }

        public override Label GetLabel(ContentItem item, Size viewportSize, Unit unit)
        {
            var lineItem = (LineItem) item;
            // For example, a 100-wide viewport and a margin m give a line from x m to 100 - m, at
            // half the viewport height.
            float pixelMargin = (float) MeasureUtil.GetInstance().ConvertMeasure(3, unit, "px");
            var preparedItem = PrepareObjectForPreview(lineItem);
            preparedItem.X = pixelMargin;
            preparedItem.Y = viewportSize.Height / 2;
            preparedItem.X2 = viewportSize.Width - pixelMargin;
            preparedItem.Y2 = viewportSize.Height / 2;
            // The width is read from the original item, so the conversion applies once to its
            // stored stroke width. Width and StrokeWidth both receive that same value.
            float itemWidth = ConvertLineWidth(lineItem.Style.StrokeWidth, unit);
            preparedItem.Width = itemWidth;
            preparedItem.Style.StrokeWidth = itemWidth;
            var label = new Label { Style = new Style(), FloatingObjects = new List<ContentItem> { preparedItem } };
            return label;
        }
    }
}
