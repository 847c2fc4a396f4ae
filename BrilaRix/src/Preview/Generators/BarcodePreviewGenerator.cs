/*
 * Fits a barcode preview into the viewport. The barcode is prepared and rendered with
 * BarcodeUtil.SetImage, then scaled uniformly and centred. Its validity flag is then written back
 * to the item the caller passed in.
 */
using System.Collections.Generic;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Barcodes;

namespace BrilaRix.Preview.Generators
{
    internal class BarcodePreviewGenerator : AbstractGenerator
    {
        protected BarcodeUtil BarcodeUtil = BarcodeUtil.GetInstance();

        protected override void ProcessViewportSize(ContentItem item, Size viewportSize, Unit unit)
        {
        }

        public override Label GetLabel(ContentItem item, Size viewportSize, Unit unit)
        {
            var label = new Label { Style = new Style() };
            var barcodeItem = (BarcodeItem) item;
            // An empty or null caption yields a label with no floating objects.
            if (string.IsNullOrEmpty(barcodeItem.Caption))
            {
                return label;
            }

            var objectItem = PrepareObjectForPreview(barcodeItem);
            BarcodeUtil.SetImage(objectItem, unit, 96);
            double width = objectItem.Width.GetValueOrDefault();
            double height = objectItem.Height.GetValueOrDefault();
            // Taking the smaller ratio keeps the aspect ratio and fits both sides. For example, a
            // 100x50 viewport and a 40x40 barcode give a coefficient of 1.25, so the barcode
            // becomes 50x50 at left 25, top 0.
            double coefficient = System.Math.Min(viewportSize.Width / width, viewportSize.Height / height);
            width = width * coefficient;
            height = height * coefficient;
            double leftPosition = (viewportSize.Width - width) / 2;
            double topPosition = (viewportSize.Height - height) / 2;
            objectItem.X = (float) leftPosition;
            objectItem.Y = (float) topPosition;
            objectItem.Width = (float) width;
            objectItem.Height = (float) height;
            label.FloatingObjects = new List<ContentItem> {objectItem};
            // The validity result from the rendered object is copied back to the caller's item.
            barcodeItem.IsNotValid = objectItem.IsNotValid;
            if (objectItem.IsNotValid)
            {
                // An invalid barcode is shown unrotated, whatever IgnoreObjectRotation says.
                objectItem.Angle = 0;
            }
            return label;
        }
    }
}
