/*
 * Grid paper: reads margins, label size, column and row counts, label shape, corner radius and an
 * optional background image. BrilaRixObject writes these into the page layout, margins and label
 * dimensions, and only reports the image. LMDFile uses the grid counts to place one label per
 * cell.
 */
using BrilaRix.Model;
using System.IO;
using BrilaRix.LMD.Objects;
using BrilaRix.LMD.PaperTypes;

namespace BrilaRix.LMD.PaperTypes
{
    class LMDPaperType0 : LMDPaperType
    {
        public float TopMargin { get; set; }
        public float LeftMargin { get; set; }
        public float BottomMargin { get; set; }
        public float RightMargin { get; set; }
        public float LabelWidth { get; set; }
        public float LabelHeight { get; set; }
        public float RoundedCornerRadius { get; set; }
        public int numberRows { get; set; }
        public int numberColumns { get; set; }
        public EShape Shape { get; set; }
        public byte[] BackgroundImage { get; set; }

        /// <summary>
        /// Reading goes on directly after the base record's page height.
        /// </summary>
        public LMDPaperType0(BinaryReader rd) : base(rd)
        {
            Skip(6);
            LeftMargin = Float();
            Skip(2);
            TopMargin = Float();
            Skip(4);
            RightMargin = Float();
            Skip(2);
            BottomMargin = Float();
            Skip(4);
            LabelWidth = Float();
            Skip(2);
            LabelHeight = Float();
            numberColumns = Short();
            numberRows = Short();
            byte b = Byte();
            // Only the low three bits of this byte hold the shape.
            Shape = (EShape)(b & 7);
            Skip(3);
            RoundedCornerRadius = Float();
            Skip(2);
            b = Byte();
            Skip(1);
            // Here bit 0 marks an image, while paper type 2 and labels use bit 1.
            if ((b & 1) == 1)
            {
                Skip(4);
                int l = Int();
                BackgroundImage = readBytes(l);
            }
        }
        internal void BrilaRixObject(Document d, ref LMDErrorList messages)
        {
            base.BrilaRixObject(d, ref messages);
            d.Format.Page.Layout = new Layout();
            d.Format.Page.Layout.Columns = numberColumns;
            d.Format.Page.Layout.Rows = numberRows;
            d.Format.Page.Margins = new Margins();
            d.Format.Page.Margins.Bottom = BottomMargin;
            d.Format.Page.Margins.Top = TopMargin;
            d.Format.Page.Margins.Left = LeftMargin;
            d.Format.Page.Margins.Right = RightMargin;
            d.Format.Dimensions = new Dimensions();
            d.Format.Dimensions.Label = new Size();
            d.Format.Dimensions.Label.Height = LabelHeight;
            d.Format.Dimensions.Label.Width = LabelWidth;
            d.Format.Dimensions.Repeat = new Size();
            // The repeat distance is computed as the label size plus the right or bottom margin.
            // For example, width 50 and right margin 5 give 55.
            d.Format.Dimensions.Repeat.Width = RightMargin + LabelWidth;
            d.Format.Dimensions.Repeat.Height = BottomMargin + LabelHeight;
            d.Format.Dimensions.Corner = new Size();
            // The corner width is set only for rounded corners.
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
