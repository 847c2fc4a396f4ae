/*
 * Base for view models that add a new object: it creates a fresh T, gives it a new Style,
 * recolours existing border sides with the format's font colour, sizes the object and applies the
 * edit-lock rules to the properties panel.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Drawing;

using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.ViewModel
{
    public abstract class AbstractAddObjectViewModel<T> : AbstractObjectViewModel<T> where T : ObjectItem, new()
    {
        #region Constructors

        public AbstractAddObjectViewModel(Unit unit, Format format, EditLockMode editLockMode) : base(new T(), unit, format)
        {

            ManagedObject.Style = new Style();

            // Apply default color
            if (format.Decoration != null)
            {

                PenUtil utilInstance = PenUtil.GetInstance();
                int fontColor = format.Decoration.Font.Color;

                // Border sides that are null are left alone.
                Border b = ManagedObject.Border;

                if (b != null)
                {
                    if (b.BottomBorder != null) b.BottomBorder.Color = fontColor;
                    if (b.TopBorder != null) b.TopBorder.Color = fontColor;
                    if (b.LeftBorder != null) b.LeftBorder.Color = fontColor;
                    if (b.RightBorder != null) b.RightBorder.Color = fontColor;
                }
            }

            // Default height is 0.2, multiplied by 25.4 when the format unit is Inches, giving
            // 5.08.
            var defaultObjectHeight = 0.2f;

            if (format.Unit.Equals(Unit.Inches))
                defaultObjectHeight *= 25.4f;

            // With a fixed height the object keeps the label's aspect ratio: a 100 × 50 label
            // gives ratio 2, so height 0.2 and width 0.4.
            if (!format.DynamicHeight)
            {
                var ratio = (float)(format.Dimensions.Label.Width / format.Dimensions.Label.Height);

                ManagedObject.Height = defaultObjectHeight;
                ManagedObject.Width = defaultObjectHeight * ratio;
            }
            else
            {
                ManagedObject.Height = defaultObjectHeight;
                ManagedObject.Width = defaultObjectHeight;
            }

            if (editLockMode.LockContent)
            {
                ObjectPropertiesPanelState.IsInlineEnabled = false;
            }
            // Locking the structure also forces the object inline after disabling the inline
            // toggle.
            if (editLockMode.LockStructure)
            {
                ObjectPropertiesPanelState.IsInlineEnabled = false;
                ManagedObject.Inline = true;
            }

        }

        #endregion
    }
}
