/*
 * Paper that lists each label separately: the constructor reads a count and then one fixed-size
 * record per label. BrilaRixObject turns one chosen record into a 1x1 page. LMDFile calls it once
 * per label, with an index that matches the label's position.
 */
using System.IO;
using System.Collections.Generic;
using BrilaRix.LMD.Objects;
using BrilaRix.Model;

namespace BrilaRix.LMD.PaperTypes
{
    class LMDPaperType1 : LMDPaperType
    {
        public int numberRows { get; set; }
        public int numberColumns { get; set; }

        public List<LabelData> labelData { get; set; }

        public LMDPaperType1(BinaryReader rd) : base(rd)
        {
            labelData = new List<LabelData>();
            Skip(2);
            // Each record is a shape byte, 5 skipped bytes, left, 2 skipped, top, 4 skipped,
            // width, 2 skipped, height, and then 12 skipped bytes.
            int numberLabels = Short();

            for (int i = 0; i < numberLabels; i++)
            {
                LabelData ld = new LabelData();
                // The whole byte becomes the shape here, while the other paper types mask it to
                // three bits.
                ld.Shape = (EShape)Byte();
                Skip(5);
                ld.LabelPositionFromLeft = Float();
                Skip(2);
                ld.LabelPositionFromTop = Float();
                Skip(4);
                ld.LabelWidth = Float();
                Skip(2);
                ld.LabelHeight = Float();
                Skip(12);
                // The reader fills only shape, position, width and height. Bottom and right
                // margins and the corner radius stay 0, so the repeat size equals the label size.
                labelData.Add(ld);
            }

        }
        internal void BrilaRixObject(int labelno, Document d, ref LMDErrorList messages)
        {
            // Calls the base page setup, which replaces the Page. That is why Layout is recreated
            // below.
            BrilaRixObject(d, ref messages);
            if (d.Format == null)
                d.Format = new Format();
            if (d.Format.Page == null)
                d.Format.Page = new Page();
            if (d.Format.Page.Layout == null)
                d.Format.Page.Layout = new Layout();
            if (d.Format.Dimensions == null)
                d.Format.Dimensions = new Dimensions();
            d.Format.Page.Layout.Columns = d.Format.Page.Layout.Rows = 1;
            d.Format.Page.Margins = new Margins();
            d.Format.Page.Margins.Bottom = labelData[labelno].BottomMargin;
            d.Format.Page.Margins.Right = labelData[labelno].RightMargin;
            // Dimensions is replaced here even when it already existed.
            d.Format.Dimensions = new Dimensions();
            d.Format.Dimensions.Label = new Size();
            d.Format.Dimensions.Label.Height = labelData[labelno].LabelHeight;
            d.Format.Dimensions.Label.Width = labelData[labelno].LabelWidth;
            d.Format.Dimensions.Repeat = new Size();
            d.Format.Dimensions.Repeat.Width = labelData[labelno].RightMargin + labelData[labelno].LabelWidth;
            d.Format.Dimensions.Repeat.Height = labelData[labelno].BottomMargin + labelData[labelno].LabelHeight;
            d.Format.Dimensions.Corner = new Size();
            // The corner width is set only for rounded corners, using the record's radius.
            if (labelData[labelno].Shape == EShape.ROUNDEDCORNERS)
            {
                d.Format.Dimensions.Corner.Width = labelData[labelno].RoundedCornerRadius;
            }
        }
        /// <summary>
        /// One label entry. Its top and left positions are read but not used in conversion.
        /// </summary>
        public class LabelData
        {
            public float LabelPositionFromTop { get; set; }
            public float LabelPositionFromLeft { get; set; }
            public float BottomMargin { get; set; }
            public float RightMargin { get; set; }
            public float LabelWidth { get; set; }
            public float LabelHeight { get; set; }
            public float RoundedCornerRadius { get; set; }
            public EShape Shape { get; set; }
        }
    }
}
