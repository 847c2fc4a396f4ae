/*
 * Reads a sequential-number record (frame, fill, margins, text style and a numbering format) and
 * turns it into a document-level series plus a placeholder that sits where the object appears on
 * the label. The conversion builds the series style, registers the series in the document and
 * builds the series parts from the format for the label count. It then links the three objects:
 * the holder names the series by id, the series owns the textbox, and the textbox's only paragraph
 * holds that same holder.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.LMD.Objects
{
    class LMDSequentialObject : LMDBaseObject
    {
        public float BorderWidth { get; set; }
        public ELinePattern BorderPattern { get; set; }
        public int? BorderColor { get; set; }
        public EFillPattern FillPattern { get; set; }
        public int? FillColor1 { get; set; }
        public int? FillColor2 { get; set; }
        public EGradientPattern GradientStyle { get; set; }
        public float RoundnessWidth { get; set; }
        public float RoundnessHeight { get; set; }
        public float MarginLeft { get; set; }
        public float MarginTop { get; set; }
        public float MarginRight { get; set; }
        public float MarginBottom { get; set; }
        public bool Italic { get; set; }
        public bool Bold { get; set; }
        public bool VerticalText { get; set; }
        public int CharactersFillFrame { get; set; }
        public ERotationAngle Rotation { get;set; }
        public EAlignment Alignment { get; set; }
        public bool WrapText { get; set; }
        public bool Underline { get; set; }
        public int? TextColor { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public float CharacterWidth { get; set; }
        public float CharacterHeight { get; set; }
        public float SpaceBetweenCharacters { get; set; }
        public float SpaceBetweenLines { get; set; }
        public bool HalfSize { get; set; }
        public string FormatString { get; set; }
        public int StartingNumber { get; set; }
        public int NumberIncrement { get; set; }
        public bool SameAspectRatio { get;set; }
        public bool CenterTextInObject { get; set; }
        public bool Gradient { get; set; }
        

        

        /// <summary>
        /// Fields are read strictly in sequence. Each Skip count fixes the offset of everything
        /// after it, so changing one shifts the rest of the record.
        /// </summary>
        public LMDSequentialObject(BinaryReader rd) : base(rd)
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
            BorderPattern =(ELinePattern)(Byte()&0b111);
            Skip(1);
            BorderColor= Color();
            Skip(2);
            Gradient = (Byte() & 0b1)==1;
            Skip(1);
            FillPattern = (EFillPattern)(Byte() & 0b111);
            Skip(1);
            FillColor1=Color();
            FillColor2=Color();
            GradientStyle = (EGradientPattern)(Byte() & 0b111);
            Skip(1);
            SameAspectRatio = (Byte()&0b1)!=0;
            Skip(5);
            RoundnessWidth = Float();
            Skip(2);
            RoundnessHeight = Float();
            Skip(4);
            MarginLeft = Float();
            Skip(2);
            MarginTop = Float();
            Skip(2);
            MarginRight = Float();
            Skip(2);
            MarginBottom = Float();
            // First flag byte, high bit first: italic, bold, vertical, fill-frame, two rotation
            // bits, two alignment bits. For example, 0b1010_0110 gives italic, vertical, R90 and
            // RIGHT.
            byte flags = Byte();
            Italic = (flags&0b1000_0000)!=0;
            Bold= (flags & 0b0100_0000)!=0;
            VerticalText = (flags & 0b0010_0000) != 0;
            CharactersFillFrame = (flags & 0b0001_0000)>>4;
            Rotation = (ERotationAngle)((flags & 0b1100) >> 2);
            Alignment = (EAlignment)(flags & 0b0011);
            // Second flag byte: bit 2 centres the text, bit 1 wraps and bit 0 underlines.
            flags = Byte();
            CenterTextInObject = (flags&0b0100) !=0;
            WrapText = (flags & 0b0010)!=0;
            Underline=(flags&0b0001)!=0;
            Skip(2);
            TextColor=Color();
            FontName = readVariableString();
            // Font size here is a single byte, so 0 to 255. Zero makes the conversion derive a
            // size from the character height.
            FontSize=Byte();
            Skip(3);

            CharacterWidth = Float();
            Skip(2);
            CharacterHeight = Float();
            Skip(2);
            SpaceBetweenCharacters = Float();
            Skip(2);
            SpaceBetweenLines = Float();

            HalfSize = (Byte()&0b1)==1;
            Skip(1);
            FormatString = readVariableString();
            StartingNumber = Int();
            NumberIncrement = Int();
        }

        /// <summary>
        /// The standard conversion always throws for this type; callers must use the overload that
        /// takes the label flag and index.
        /// </summary>
        internal override ContentItem BrilaRixObject(ref Model.Document document, ref LMDErrorList messages)
        {
            throw new Exception("Call the other one");
        }

        

        /// <summary>
        /// Returns the holder rather than the textbox, which is stored as the series object.
        /// </summary>
        internal ContentItem BrilaRixObject(ref BrilaRix.Model.Document document, bool individualLabels, int labelidx, ref LMDErrorList messages)
        {
            BrilaRix.Model.DocumentNs.Series series = new BrilaRix.Model.DocumentNs.Series();

            series.Style = new BrilaRix.Model.Style();

            // The background colour applies only when a fill pattern is set and a colour was read.
            // The pattern itself is handed to the message list either way.
            if (FillPattern!=EFillPattern.NONE && FillColor1.HasValue)
            {
                series.Style.BackgroundColor = "#" + FillColor1.Value.ToString("X6");
            }
            messages.FillPattern=FillPattern;

            series.Style.Margins = new BrilaRix.Model.Margins();
            series.Style.Margins.Left = MarginLeft;
            series.Style.Margins.Top = MarginTop;
            series.Style.Margins.Bottom = MarginBottom;
            series.Style.Margins.Right = MarginRight;

            if (Italic) { series.Style.FontStyle = "italic"; }
            if (Bold) { series.Style.FontWeight = "bold"; }
            if (Underline) { series.Style.TextDecoration = "underline"; }
            series.Style.TextAlign = TextAlign(Alignment);
            if (TextColor.HasValue) { series.Style.Color = "#" + TextColor.Value.ToString("X6"); }
            series.Style.FontFamily = FontName;
            // A non-zero stored size wins. Otherwise the character height is converted and
            // CharacterWidth is recorded on the message list.
            if (FontSize!=0) {
                series.Style.FontSize = FontSize;
            } else
            {
                series.Style.FontSize = LMDBaseReader.MilliMetersToPoints(CharacterHeight);
                messages.CharacterWidth();
                }

            series.Style.LetterSpacing = SpaceBetweenCharacters.ToString();
            series.Style.LineHeight = SpaceBetweenLines.ToString();

            // The series id is its hash code as text, and the holder below refers to the series by
            // this id.
            series.Uid = series.GetHashCode().ToString();
            series.LabelIdx = labelidx;
            // One label for individual labels, else one per layout cell; for example, 3 rows by 4
            // columns gives 12. In that case the page layout must be present.
            series.LabelCount = individualLabels ? 1 : document.Format.Page.Layout.Rows * document.Format.Page.Layout.Columns;

            if (document.Series == null)
            {
                document.Series = new List<BrilaRix.Model.DocumentNs.Series>();
            }

            document.Series.Add(series);

            // The format string, starting number, increment and label count go to LMDFormatString,
            // whose part list becomes the series parts.
            LMDFormatString fmt = new LMDFormatString(
                FormatString,
                StartingNumber,
                NumberIncrement,
                (int)series.LabelCount);

            series.Parts = fmt.PartList;

            SeriesHolder holder = new SeriesHolder();
            holder.SeriesUid = series.Uid;

            TextboxItem textBox = new TextboxItem();
            series.SeriesObject = textBox;


            // Vertical text adds a quarter turn. R270 plus one is 4, which wraps to R0 and leaves
            // Angle unset, just as for an unrotated object.
            if (VerticalText) { Rotation++; }
            if ((int)Rotation > 3) { Rotation = ERotationAngle.R0; }

            switch (Rotation)
            {
                case ERotationAngle.R90:
                    textBox.Angle = 90f;
                    break;
                case ERotationAngle.R180:
                    textBox.Angle = 180f;
                    break;
                case ERotationAngle.R270:
                    textBox.Angle = 270f;
                    break;


            }

            if (BorderPattern!=ELinePattern.NONE)
            {
                textBox.Border = new Border();
                textBox.Border.Radius = 0f;
                Pen p = new Pen();

                if (BorderColor.HasValue) p.Color = BorderColor.Value;
                p.Pattern = LMDBaseReader.LinePatternToPenPattern(BorderPattern, ref messages);
                p.Thickness = LMDBaseReader.MilliMetersToPoints(BorderWidth);
                // All four sides share one Pen instance, so changing one side's pen changes every
                // side.
                textBox.Border.BottomBorder = textBox.Border.LeftBorder = textBox.Border.RightBorder = textBox.Border.TopBorder = p;

                textBox.Border.Radius = LMDBaseReader.RadiusTwoToOne(RoundnessHeight, RoundnessWidth,ref messages);
            }

            textBox.Content = new List<Paragraph>();

            Paragraph p1 = new Paragraph();
            p1.Content = new List<ContentItem>();
            p1.Content.Add(holder);
            textBox.Content.Add(p1);

            FillInBrilaRix(textBox, ref messages);


            #region Unsupported
            // The gradient flag is only passed to the message list; no gradient is built on the
            // style.
            messages.Gradient=Gradient;
            if (HalfSize)
            {
                messages.Add("Sequential object does not support half size font, and will be ignored");
            }

            if (SameAspectRatio)
            {
                messages.Add("Sequential number object does not support Same aspect ratio, and will be ignored");
            }
            #endregion
            return holder;
        }
    }
}
