/*
 * Provides the shared base for preview generators. Each subclass turns one content item into a
 * Label that fills a viewport. GetFormat wraps that viewport in a single-cell page with zero
 * margins. It calls the subclass hook ProcessViewportSize before it reads the viewport size.
 * Subclasses place a prepared item produced by PrepareObjectForPreview, which zeroes the angle
 * when IgnoreObjectRotation is set.
 */
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using System;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.Runtime.Utils;

namespace BrilaRix.Preview.Generators
{
    public abstract class AbstractGenerator : IPreviewGenerator
    {
        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        private bool ignoreObjectRotation;

        public AbstractGenerator()
        {
            // The default is the inverse of the RotateObjectsInPreview setting; the public setter
            // can override it per instance afterwards.
            IgnoreObjectRotation = !Properties.Settings.Default.RotateObjectsInPreview;
        }

        protected abstract void ProcessViewportSize(ContentItem item, Size viewportSize, Unit unit);

        public virtual Format GetFormat(ContentItem item, Size viewportSize, Unit unit)
        {
            // This runs before the size is read below, so any change a subclass makes to
            // viewportSize is already in place when the format is built.
            ProcessViewportSize(item, viewportSize, unit);
            return new Format
            {
                Unit = unit,
                Page = new Page
                {
                    Margins = new Margins { Top = 0, Bottom = 0, Right = 0, Left = 0 },
                    Layout = new Layout { Columns = 1, Rows = 1 },
                    Size = new Size { Height = viewportSize.Height, Width = viewportSize.Width }
                },
                Dimensions = new Dimensions
                {
                    Label = new Size { Height = viewportSize.Height, Width = viewportSize.Width },
                    Repeat = new Size { Height = viewportSize.Height, Width = viewportSize.Width }
                }
            };
        }

        public abstract Label GetLabel(ContentItem item, Size viewportSize, Unit unit);

        public bool IgnoreObjectRotation
        {
            get { return ignoreObjectRotation; }
            set { ignoreObjectRotation = value; }
        }

        protected T PrepareObjectForPreview<T>(T originalObject) where T : ContentItem
        {
            // Generators edit the object that DeepClone returns, and only that object has its
            // angle reset.
            var newItem = ObjectUtils.DeepClone(originalObject);
            if (ignoreObjectRotation)
            {
                newItem.Angle = 0;
            }

            return newItem;
        }

        protected float ConvertLineWidth(float lineHeight, Unit unit)
        {
            return (float)MeasureUtil.ConvertMeasure(Convert.ToDouble(lineHeight), unit, "pt");
        }
    }
}
