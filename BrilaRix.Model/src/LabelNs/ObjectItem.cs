/*
 * Base for label objects that adds printability, inline placement, opacity, horizontal and
 * vertical flip, a border and an edit lock to ContentItem. Every setter skips unchanged values and
 * raises OnPropertyChanged with the property's name. The constructor seeds an opacity, an unlocked
 * edit mode and a zero-thickness solid border, so Border and EditLockMode are not null on a new
 * instance. Clone makes a shallow copy, accept does nothing here, and IsEmpty always reports
 * false.
 */
using System;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class ObjectItem : ContentItem, ICloneable
    {
        private bool nonPrintable;
        private bool inline;
        private int opacity;
        private bool flipH;
        private bool flipV;
        private Border border;
        private EditLockMode editLockMode;

        public ObjectItem()
        {
            // Going through the setter replaces the int default of 0 with 100 and raises a change
            // notification.
            Opacity = 100;
            EditLockMode = new EditLockMode(false, false);
            // Each side gets its own Pen instance, all with the same color, zero thickness and a
            // solid pattern, so changing one side's pen object leaves the others untouched.
            Border = new Border
            {
                LeftBorder = new Pen {Color = -16777216, Thickness = 0, Pattern = PenPattern.Solid},
                RightBorder = new Pen {Color = -16777216, Thickness = 0, Pattern = PenPattern.Solid},
                TopBorder = new Pen {Color = -16777216, Thickness = 0, Pattern = PenPattern.Solid},
                BottomBorder = new Pen {Color = -16777216, Thickness = 0, Pattern = PenPattern.Solid},
                Radius = 0
            };
        }

        [JsonProperty("nonPrintable")]
        public bool NonPrintable
        {
            get { return nonPrintable; }
            set
            {
                if (nonPrintable == value)
                    return;
                nonPrintable = value;
                OnPropertyChanged("NonPrintable");
            }
        }

        [JsonProperty("inline")]
        public bool Inline
        {
            get { return inline; }
            set
            {
                if (inline == value)
                    return;
                inline = value;
                OnPropertyChanged("Inline");
            }
        }

        [JsonProperty("opacity")]
        public virtual int Opacity
        {
            get { return opacity; }
            set
            {
                if (opacity == value)
                    return;
                opacity = value;
                OnPropertyChanged("Opacity");
            }
        }

        [JsonProperty("flipH")]
        public bool FlipH
        {
            get { return flipH; }
            set
            {
                if (flipH == value)
                    return;
                flipH = value;
                OnPropertyChanged("FlipH");
            }
        }

        [JsonProperty("flipV")]
        public bool FlipV
        {
            get { return flipV; }
            set
            {
                if (flipV == value)
                    return;
                flipV = value;
                OnPropertyChanged("FlipV");
            }
        }

        [JsonProperty("border")]
        public Border Border
        {
            get { return border; }
            set
            {
                if (border == value)
                    return;
                border = value;
                OnPropertyChanged("Border");
            }
        }

        [JsonProperty("editLockMode")]
        public EditLockMode EditLockMode
        {
            get { return editLockMode; }
            set
            {
                if (editLockMode == value)
                    return;
                editLockMode = value;
                OnPropertyChanged("EditLockMode");
            }
        }

        /// <summary>
        /// An empty body: visiting a plain ObjectItem does nothing, and subclasses override this to
        /// reach their own visitor method.
        /// </summary>
        public override void accept(IContentItemVisitor visitor)
        {
        }

        public object Clone()
        {
            // The copy is shallow: the clone and the original share the same Border and
            // EditLockMode objects, so editing a pen inside the clone's border also changes the
            // original.
            return MemberwiseClone();
        }

        public override bool IsEmpty()
        {
            // An object item is never treated as empty, whatever its state.
            return false;
        }
    }
}
