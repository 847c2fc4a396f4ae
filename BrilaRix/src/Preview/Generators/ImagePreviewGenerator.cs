/*
 * Fits an image preview into the viewport. The image's original size is scaled uniformly to fit,
 * and the prepared item is centred there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using Size = BrilaRix.Model.Size;

namespace BrilaRix.Preview.Generators
{
    public class ImagePreviewGenerator : AbstractGenerator
    {
        #region Overrides of AbstractGenerator

        protected override void ProcessViewportSize(ContentItem item, Size viewportSize, Unit unit)
        {
        }

        public override Label GetLabel(ContentItem item, Size viewportSize, Unit unit)
        {
            var imageItem = (ImageItem) item;
            // Without a source, the label has no floating objects.
            if (imageItem.Src == null)
            {
                return new Label { Style = new Style() };
            }
            // The size comes from OriginWidth and OriginHeight, rounded to whole numbers and
            // measured in unit, not from the item's current Width and Height. Both reads use
            // Value, so both must be set.
            var width = MeasureUtil.GetInstance().WpfGetMeasure(Convert.ToInt32(Math.Round(imageItem.OriginWidth.Value)), unit);
            var height = MeasureUtil.GetInstance().WpfGetMeasure(Convert.ToInt32(Math.Round(imageItem.OriginHeight.Value)), unit);

            // For example, a 100x50 viewport and a 200x50 image give a coefficient of 0.5, so the
            // image becomes 100x25 at x 0, y 12.5.
            double coefficient = System.Math.Min(viewportSize.Width / width, viewportSize.Height / height);
            width = width * coefficient;
            height = height * coefficient;
            var x = (viewportSize.Width - width) / 2;
            var y = (viewportSize.Height - height) / 2;

            var floatingObject = this.PrepareObjectForPreview(imageItem);
            floatingObject.X = Convert.ToSingle(x);
            floatingObject.Y = Convert.ToSingle(y);
            floatingObject.Width = Convert.ToSingle(width);
            floatingObject.Height = Convert.ToSingle(height);
            var label = new Label {Style = new Style(), FloatingObjects = new List<ContentItem> { floatingObject }};

            return label;
        }

        #endregion
    }
}
