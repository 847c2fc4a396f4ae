/*
 * Reads a box record's corners, border, fill and corner roundness in a fixed byte order and
 * converts it into a rectangle item. The item gets a background colour and a single pen shared by
 * all four sides. Settings with no equivalent, the aspect lock and any patterned fill, are
 * reported on the message list rather than applied.
 */
using System;
using System.IO;


using BrilaRix.Model.LabelNs;

namespace BrilaRix.LMD.Objects
{
    public class LMDSquareObject : LMDBaseObject
    {
        public bool SameAspectRatio { get; set; }
        public int? FillColor { get; set; }
        public int? BorderColor { get; set; }
        public float BorderWidth { get; set; }
        public ELinePattern BorderPattern { get; set; }
        public EFillPattern FillPattern { get;set; }
        public float RoundnessWidth { get; set; }
        public float RoundnessHeight { get; set; }

        public LMDSquareObject(BinaryReader rd) :base(rd)
        {
            Skip(9);
            TopLeftLeft = Float();
            Skip(2);
            TopLeftTop = Float();
            Skip(4);
            BottomRightLeft = Float();
            Skip(2);
            BottomRightTop = Float();
            Skip(4);

            BorderWidth = Float();
            // Pattern fields keep only their low three bits, which is enough for every member of
            // both pattern enums.
            BorderPattern = (ELinePattern)(Byte() & 0b111);
            Skip(1);

            BorderColor = Color();
            Skip(4);

            FillPattern = (EFillPattern)(Byte() & 0b111);
            Skip(1);
            
            FillColor = Color();
            Skip(6);

            SameAspectRatio = (Byte() & 0b1)!=0;
            Skip(5);
            // Height is read before width here, and both go to RadiusTwoToOne in that same order.
            RoundnessHeight = Float();
            Skip(2);
            RoundnessWidth = Float();
        }
        internal override ContentItem BrilaRixObject(ref Model.Document document, ref LMDErrorList messages)
        {
            RectangleItem rect = new RectangleItem();

            FillInBrilaRix(rect, ref messages);

            rect.Style = new Model.Style();
            // Any pattern other than NONE, even a hatched one, yields a plain background colour.
            // For example, CROSSHATCH with colour 0x00FF00 gives "#00FF00" plus the
            // ignored-pattern message below.
            if (FillPattern!=EFillPattern.NONE)
            {
                if (FillColor.HasValue)
                {
                    rect.Style.BackgroundColor = "#" + FillColor.Value.ToString("X6");
                }
            }
             

            if (BorderPattern != ELinePattern.NONE)
            {
                rect.Border = new Border();
                rect.Border.Radius = 0f;
                Pen p = new Pen();

                if (BorderColor.HasValue) p.Color = BorderColor.Value;
                p.Pattern = LMDBaseReader.LinePatternToPenPattern(BorderPattern,ref messages);
                p.Thickness = LMDBaseReader.MilliMetersToPoints(BorderWidth);
                // The same Pen instance backs all four sides, so editing one side's pen edits them
                // all.
                rect.Border.BottomBorder = rect.Border.LeftBorder = rect.Border.RightBorder = rect.Border.TopBorder = p;

                rect.Border.Radius = LMDBaseReader.RadiusTwoToOne(RoundnessHeight, RoundnessWidth,ref messages);
            }

            if (SameAspectRatio)
            {
                messages.Add("'Same aspect ratio' in square object ignored");
            }
            if (FillPattern!=EFillPattern.NONE && FillPattern != EFillPattern.SOLID)
            {
                messages.Add("'Fill pattern' in square object ignored");
            }


            return rect;
        }
    }
}
