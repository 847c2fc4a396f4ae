/*
 * Reads a text record's frame, fill, margins, style flags, font and lines of text, then builds a
 * textbox. The box gets margins, a background and a border, plus one paragraph per stored line.
 * Each paragraph holds a single text part, and all parts share one style object carrying
 * alignment, weight, size, spacing, colour and font. Vertical writing and the rotation bits
 * combine into the box angle, and features with no equivalent are reported to the message list.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.LMD.Objects
{
    public class LMDTextObject : LMDBaseObject
    {
        public EAlignment Alignment { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public int FontSize { get; set; }
        public float CharacterWidth { get; set; }
        public float CharacterHeight { get; set; }
        public float SpaceBetweenCharacters { get; set; }
        public float SpaceBetweenLines { get; set; }
        public int? TextColor { get; set; }
        public float CharacterMarginTop { get; set; }
        public float CharacterMarginBottom { get; set; }
        public float CharacterMarginLeft { get; set; }
        public float CharacterMarginRight { get; set; }
        public float RoundnessHeight { get; set; }
        public float RoundnessWidth { get;set; }
        public int? FillColor { get; set; }
        public EFillPattern FillPattern { get; set; }
        public int? FrameColor { get; set; }
        public ELinePattern FramePattern { get; set; }
        public string font { get; set; }

        public string[] text { get; set; }
        public float FrameThickness { get; set; }
        public bool SameAspectRatio { get;set; }
        public ERotationAngle TextRotation { get; set; }
        public bool WriteVertically { get; set; }
        public bool CharactersFillFrame { get; set; }
        public bool CenterTextInObject { get; set; }
        public bool WrapText { get; set; }

        public LMDTextObject(BinaryReader rd) : base(rd)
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

            FrameThickness = Float();


            // Pattern bytes are cast whole, so the NONE checks in the conversion compare against
            // the full byte value.
            FramePattern = (ELinePattern)Byte();
            Skip(1);

            FrameColor = Color();
            Skip(4);

            FillPattern = (EFillPattern)Byte();
            Skip(1);
            FillColor = Color();
            Skip(6);

            SameAspectRatio = (Byte() & 0b1) != 0;
            Skip(5);
            RoundnessHeight = Float();
            Skip(2);
            RoundnessWidth = Float();

            Skip(4);

            CharacterMarginLeft = Float();
            Skip(2);
            CharacterMarginTop = Float();
            Skip(2);
            CharacterMarginRight = Float();
            Skip(2);
            CharacterMarginBottom = Float();

            // High bit first: italic, bold, vertical writing, fill-frame, two rotation bits, two
            // alignment bits. For example, 0b0101_1001 gives bold, fill-frame, R180 and CENTER.
            var flags = Byte();
            Italic = ((flags)&0b1000_0000)!=0;
            Bold = ((flags) & 0b0100_0000) != 0;
            WriteVertically = ((flags) & 0b0010_0000) != 0;
            CharactersFillFrame = ((flags) & 0b0001_0000) != 0;
            TextRotation = (ERotationAngle)(((flags) & 0b1100)>>2);
            Alignment = (EAlignment)(flags & 0b0011);

            flags = Byte();
            CenterTextInObject = (flags & 0b0100)!=0;
            WrapText = (flags & 0b0010) != 0;
            Underline = (flags & 0b0001) != 0;


            Skip(2);
            TextColor = Color();
            font = readVariableString();
            // Font size is read with Int() here, not as a single byte as in the sequential record.
            FontSize = Int();

            CharacterWidth = Float();
            Skip(2);
            CharacterHeight = Float();
            Skip(2);
            SpaceBetweenCharacters = Float();
            Skip(2);
            SpaceBetweenLines = Float();

            Skip(2);

            // All remaining lines are read as a string array, and each element becomes one
            // paragraph.
            text = readVariablesStrings();

        }

        internal override ContentItem BrilaRixObject(ref Model.Document document, ref LMDErrorList messages)
        {
            TextboxItem textBox = new TextboxItem();
            FillInBrilaRix(textBox, ref messages);
            // The box style carries the margins and background; text formatting goes on a separate
            // style applied to each text part.
            textBox.Style = new Model.Style();

            textBox.Style.Margins = new Model.Margins();
            textBox.Style.Margins.Bottom = CharacterMarginBottom;
            textBox.Style.Margins.Left = CharacterMarginLeft;
            textBox.Style.Margins.Right = CharacterMarginRight;
            textBox.Style.Margins.Top = CharacterMarginTop;

            if (FillPattern!=EFillPattern.NONE)
            {
                if (FillColor.HasValue)
                {
                    textBox.Style.BackgroundColor = "#" + FillColor.Value.ToString("X6");
                }
            }

            Style textStyle = new Style();
            textStyle.TextAlign = TextAlign(Alignment);
            if (Bold) { textStyle.FontWeight = "bold"; }
            if (Italic) { textStyle.FontStyle = "italic"; }
            if (Underline) { textStyle.TextDecoration = "underline"; }
            // A zero font size falls back to the converted character height, and CharacterWidth is
            // recorded on the message list.
            if (FontSize!=0)
            {
                textStyle.FontSize = FontSize;
            } else {
                textStyle.FontSize = LMDBaseReader.MilliMetersToPoints(CharacterHeight);
                messages.CharacterWidth();
            }
            // Spacing values are written as plain float text in the current culture's format, so
            // 0.5 becomes "0.5" under an invariant-style culture.
            textStyle.LetterSpacing = SpaceBetweenCharacters.ToString();
            textStyle.LineHeight = SpaceBetweenLines.ToString(); ;
            if (TextColor.HasValue) textStyle.Color = "#"+TextColor.Value.ToString("X6");
            textStyle.FontFamily = font;

            // Vertical writing adds a quarter turn. For example, R180 becomes R270, and R270
            // becomes 4, which wraps to R0 and leaves Angle unset.
            if (WriteVertically)
            {
                TextRotation=(ERotationAngle)((int)TextRotation+1);
            }
            if ((int)TextRotation>3) {TextRotation= ERotationAngle.R0;}

            switch (TextRotation)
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

            // One Pen instance is shared by all four sides, and the radius combines both roundness
            // values through RadiusTwoToOne.
            if (FramePattern != ELinePattern.NONE) {
                textBox.Border = new Border();
                Pen p = new Pen();
                p.Pattern = LMDBaseReader.LinePatternToPenPattern(FramePattern,ref messages);
                p.Thickness = LMDBaseReader.MilliMetersToPoints(FrameThickness);
                if (FrameColor.HasValue) p.Color = (int)FrameColor;

                textBox.Border.LeftBorder = textBox.Border.RightBorder = textBox.Border.TopBorder = textBox.Border.BottomBorder = p;

                textBox.Border.Radius = LMDBaseReader.RadiusTwoToOne(RoundnessHeight, RoundnessWidth,ref messages);
            }

            textBox.Content = new List<Paragraph>();
            // Every part gets the same textStyle instance, so a later change to one part's style
            // shows in all of them. An empty array leaves the textbox with an empty paragraph
            // list.
            foreach(string s in text)
            {
                Paragraph pg = new Paragraph();
                textBox.Content.Add(pg);

                pg.Content = new List<ContentItem>();
                TextPart part = new TextPart();
                part.Style = textStyle;
                part.Text = s;
                pg.Content.Add(part);
            }

            // These flags are read but only reported; the layout is not adjusted for them.
            if (CharactersFillFrame) {
                messages.Add("'CharactersFillFrame' is unsupported in text object");
            }

            if(CenterTextInObject) {
                messages.Add("'CenterTextInObject' is unsupported in text object");
            }

            if (SameAspectRatio)
            {
                messages.Add("'SameAspectRatio' is unsupported in text object");
            }

            return textBox;
        }
    }
}
