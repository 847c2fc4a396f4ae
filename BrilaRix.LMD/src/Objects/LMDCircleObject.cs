/*
 * Parses an ellipse record and converts it into a CircleTextboxItem with a fill and a border. The
 * constructor reads fields in stream order after the position block, and several bytes carry their
 * value in the low three bits only. Conversion uses only the first fill colour, and it stores the
 * fill pattern and gradient flag on the error list instead of reproducing them.
 */
using System;
using System.IO;
using System.Linq;

using BrilaRix.Model.LabelNs;
using BrilaRix.Model;

namespace BrilaRix.LMD.Objects {
    public class LMDCircleObject : LMDBaseObject {
        public float BorderLineWidth { get; set; }
        public int? FillColor1 { get; set; }
        public int? BorderColor { get; set; }
        public EFillPattern FillPattern { get; set; }
        public ELinePattern BorderLinePattern { get; set; }
        public bool Gradient { get; set; }
        public int? FillColor2 { get; set; }
        public EGradientPattern GradientPattern { get; set; }

        public LMDCircleObject(BinaryReader rd) : base(rd) {
            this.Skip(9);
            this.TopLeftLeft = Float();
            Skip(2);
            this.TopLeftTop = Float();
            Skip(4);
            this.BottomRightLeft = Float();
            Skip(2);
            this.BottomRightTop = Float();
            Skip(4);
            this.BorderLineWidth = Float();
            // Only the low three bits hold the line pattern.
            this.BorderLinePattern = (ELinePattern)((Byte() & 0x07));
            this.BorderColor = Color();
            Skip(3);
            this.Gradient = ((Byte() & 0x1) == 0x1);
            Skip(1);
            this.FillPattern = (EFillPattern)(Byte() & 0x07);
            this.FillColor1 = Color();
            this.FillColor2 = Color();
            Skip(1);
            this.GradientPattern = (EGradientPattern)(Byte() & 0x07);
            Skip(1);
        }

        internal override ContentItem BrilaRixObject(ref Document document, ref LMDErrorList messages) {
            CircleTextboxItem curItem = new CircleTextboxItem();
            this.FillInBrilaRix(curItem, ref messages);
            curItem.Style = new Style();
            // The background is set only when a fill pattern is present and FillColor1 is
            // non-null.
            if (this.FillPattern != EFillPattern.NONE) {
                if (FillColor1 != null) {
                    curItem.Style.BackgroundColor = "#" + FillColor1.Value.ToString("X6");
                }
            }
            messages.FillPattern = this.FillPattern;
            curItem.Border = new Border();
            // A border pen is always built, and a NONE pattern becomes Solid through
            // LinePatternToPenPattern.
            Pen p = new Pen();
            if (this.BorderColor != null) {
                p.Color = BorderColor.Value;
            }
            p.Thickness = MilliMetersToPoints(this.BorderLineWidth);
            p.Pattern = LinePatternToPenPattern(this.BorderLinePattern, ref messages);
            // Both a and b refer to curItem.Border, so the same pen ends up on all four sides.
            Border b = curItem.Border;
            Border a = curItem.Border;
            Pen pb;
            curItem.Border.LeftBorder = curItem.Border.RightBorder = pb = p;
            a.TopBorder = b.BottomBorder = pb;
            messages.Gradient = this.Gradient;
            return curItem;
        }
    }
}
