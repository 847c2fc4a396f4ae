/*
 * Parses a circular-text record and converts it into a CircleTextboxItem holding one paragraph per
 * text line. The constructor reads the placement first, then the style flags, colour, font,
 * spacing and rotation, and finally the line list. One length-prefixed string early in the record
 * is read and discarded just to advance the stream. Conversion writes the style as CSS-like
 * strings and adds a message when a setting is dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BrilaRix.Model.LabelNs;
using BrilaRix.Model;

namespace BrilaRix.LMD.Objects {
    public class LMDCircularTextObject : LMDBaseObject {
        public int FontSize { get; set; }
        public bool InvertText { get; set; }
        public float CharacterWidth { get; set; }
        public float CharacterHeight { get; set; }
        public int? CharacterColor { get; set; }
        public EAlignment Alignment { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public float SpaceBetweenCharacters { get; set; }
        public float SpaceBetweenLines { get; set; }
        public float Rotation { get; set; }
        public string FontName { get; set; }
        public float whatisthis { get; set; }
        public string[] TextLines { get; set; }

        public LMDCircularTextObject(BinaryReader rd) : base(rd) {
            Skip(9);
            TopLeftLeft = Float();
            Skip(2);
            TopLeftTop = Float();
            Skip(4);
            BottomRightLeft = Float();
            Skip(2);
            BottomRightTop = Float();
            Skip(80);
            // Read only to move past it; the value is not kept.
            readVariableString();
            Skip(26);
            // The low two bits give the alignment, bit 6 (0x40) gives bold and bit 7 (0x80) gives
            // italic. For example, 0xC1 gives alignment 1 with bold and italic.
            byte b2 = Byte();
            Alignment = (EAlignment)(b2 & 0x3);
            Bold = ((b2 & 0x40) != 0);
            Italic = ((b2 & 0x80) != 0);
            InvertText = ((Byte() & 0x01) != 0);
            Skip(2);
            CharacterColor = Color();
            FontName = readVariableString();
            FontSize = Short();
            Skip(2);
            CharacterWidth = Float();
            Skip(2);
            CharacterHeight = Float();
            Skip(2);
            SpaceBetweenCharacters = this.Float();
            Skip(2);
            SpaceBetweenLines = this.Float();
            // Float already divides by 100, so multiplying by 10 yields raw/10; for example, a raw
            // 450 gives an angle of 45.
            Rotation = Float()*10.0f;
            Skip(2);
            TextLines = readVariablesStrings();
        }

        internal override ContentItem BrilaRixObject(ref Document document, ref LMDErrorList messages) {
            CircleTextboxItem item = new CircleTextboxItem();
            this.FillInBrilaRix(item, ref messages);
            item.Content = new List<Paragraph>();
            item.Style = new Style();
            if (this.CharacterColor != null) {
                item.Style.Color = "#" + this.CharacterColor.Value.ToString("X6");
            }
            item.Style.TextAlign = TextAlign(this.Alignment);
            if (this.Bold)
                item.Style.FontWeight = "bold";
            if (this.Italic) {
                item.Style.FontStyle = "italic";
            }
            // Both spacings are written with float.ToString(), which follows the current culture's
            // decimal separator.
            item.Style.LetterSpacing = this.SpaceBetweenCharacters.ToString();
            item.Style.LineHeight = this.SpaceBetweenLines.ToString();
            item.Style.FontFamily = this.FontName;
            // A zero font size falls back to the character height converted to points.
            if (this.FontSize != 0) {
                item.Style.FontSize = this.FontSize;
            } else {
                item.Style.FontSize = MilliMetersToPoints(this.CharacterHeight);
                messages.CharacterWidth();
            }
            item.Angle = this.Rotation;
            // Each stored line becomes its own paragraph holding a single TextPart, so line breaks
            // are carried by paragraph boundaries.
            foreach (string line in TextLines) {
                Paragraph p = new Paragraph();
                TextPart tp = new TextPart() { Text = line };
                p.Content = new List<ContentItem>();
                p.Content.Add(tp);
                item.Content.Add(p);
            }
            if (this.InvertText) {
                messages.Add("Inverting text is unsupported in circular text object, and was ignored");
            }
            return item;
        }
    }
}
