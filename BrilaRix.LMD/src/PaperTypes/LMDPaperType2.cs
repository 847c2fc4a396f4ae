/*
 * Paper with a single label filling the page: reads margins, shape, corner radius and an optional
 * background image. BrilaRixObject sets the page size through the base, then the margins, and then
 * sizes the label from the page minus the margins. LMDFile pairs this type with exactly one label
 * on a 1x1 layout.
 */
using BrilaRix.Model;
using System.IO;
using BrilaRix.LMD.Objects;
using BrilaRix.LMD.PaperTypes;

namespace BrilaRix.LMD.PaperTypes
{
    class LMDPaperType2 : LMDPaperType
    {
        public float LeftMargin { get; set; }
        public float TopMargin { get; set; }
        public float RightMargin { get; set; }
        public float BottomMargin { get; set; }
        public float RoundedCornerRadius { get; set; }
        public EShape Shape { get; set; }
        public byte[] BackgroundImage { get; set; }

        public LMDPaperType2(BinaryReader rd) : base(rd)
        {
            // Eight bytes are skipped here, against six in paper type 0.
            Skip(8);
            LeftMargin = Float();
            Skip(2);
            TopMargin = Float();
            Skip(4);
            RightMargin = Float();
            Skip(2);
            BottomMargin = Float();
            byte b = Byte();
            Shape = (EShape)(b & 7);
            Skip(3);
            RoundedCornerRadius = Float();
            Skip(2);

            b = Byte();
            Skip(1);
            // Bit 1 of this flag marks a length-prefixed background image.
            if ((b & 2) == 2)
            {
                Skip(4);
                int l = Int();
                BackgroundImage = readBytes(l);
            }
        }
        internal void BrilaRixObject(Document d, ref LMDErrorList messages)
        {
            base.BrilaRixObject(d, ref messages);
            if (d.Format.Page.Margins == null)
            {
                d.Format.Page.Margins = new Margins();
            }
            d.Format.Page.Margins.Top = TopMargin;
            d.Format.Page.Margins.Right = RightMargin;
            d.Format.Page.Margins.Bottom = BottomMargin;
            d.Format.Page.Margins.Left = LeftMargin;
            if (d.Format.Dimensions == null)
            {
                d.Format.Dimensions = new Dimensions();
            }

            // The single label fills the page inside its margins.
            d.Format.Dimensions.Label = new Size();
            // Uses the page size after any landscape swap by the base. Example: a page 210 wide
            // with margins 10 and 15 gives a label 185 wide.
            d.Format.Dimensions.Label.Width = d.Format.Page.Size.Width - LeftMargin - RightMargin;
            d.Format.Dimensions.Label.Height = d.Format.Page.Size.Height - TopMargin - BottomMargin;
            d.Format.Dimensions.Repeat = new Size();
            // With one label, the repeat distance equals the label size.
            d.Format.Dimensions.Repeat.Width = d.Format.Dimensions.Label.Width;
            d.Format.Dimensions.Repeat.Height = d.Format.Dimensions.Label.Height;
            d.Format.Dimensions.Corner = new Size();
            if (Shape == EShape.ROUNDEDCORNERS)
            {
                d.Format.Dimensions.Corner.Width = RoundedCornerRadius;
            }
            // A background image is only reported, never converted.
            if (BackgroundImage != null)
                messages.Add("Background images are unsupported");
        }
    }
}
