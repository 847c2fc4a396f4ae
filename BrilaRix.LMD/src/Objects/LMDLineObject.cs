/*
 * Reads a line record's two corner points, width, pattern, colour and arrow settings in a fixed
 * byte order. It then converts them into a line item with a stroke style and reports arrow heads
 * as unsupported.
 */
using System;
using System.IO;


using BrilaRix.Model.LabelNs;

namespace BrilaRix.LMD.Objects
{
    public class LMDLineObject : LMDBaseObject
    {
        public int? LineColor { get; set; }
        public ELinePattern LinePattern { get; set; }
        public float LineWidth { get; set; }
        public EArrow ArrowEnds { get; set; }
        public float ArrowLength { get; set; }
        public int ArrowAngle { get; set; }


        public LMDLineObject(BinaryReader rd) : base(rd)
        {
            Skip(7);
            TopLeftLeft = Float();
            Skip(2);
            TopLeftTop = Float();
            Skip(4);
            BottomRightLeft = Float();
            Skip(2);
            BottomRightTop = Float();
            Skip(4);
            LineWidth = Float();
            // The low three bits hold the pattern, and the two-bit arrow mask below covers all
            // four arrow values.
            LinePattern = (ELinePattern)(Byte() & 0b111);
            LineColor = Color();
            Skip(5);
            ArrowLength = Float();
            ArrowAngle = Short();
            ArrowEnds = (EArrow)(Byte()&0b11);
            Skip(1);

        }

        internal override ContentItem BrilaRixObject(ref Model.Document document, ref LMDErrorList messages)
        {
            LineItem line = new LineItem();

            FillInBrilaRix(line, ref messages);
            // The bottom-right corner becomes the line's second end point (X2, Y2).
            line.X2 = BottomRightLeft;
            line.Y2 = BottomRightTop;
            line.Style = new Model.Style();
            line.Style.Stroke = LinePattern.ToString();
            line.Style.StrokeWidth = LMDBaseReader.MilliMetersToPoints(LineWidth);
            if (LineColor.HasValue)
            {
                // X6 pads to at least six hex digits, so a colour of 255 becomes "#0000FF".
                line.Style.Color = "#" + LineColor.Value.ToString("X6");
            }
            if (ArrowEnds != EArrow.NONE)
            {
                messages.Add("Arrow endings in line objects are unsupported");
            }
            return line;
        }
    }
}
