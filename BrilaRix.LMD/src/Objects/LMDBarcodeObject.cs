/*
 * Reads one barcode object's fixed binary record into properties and converts it into a
 * BarcodeItem for the document model. The constructor consumes fields in strict stream order
 * through the LMDBaseReader helpers, so every Skip count and read width must match the record
 * layout, or every later field shifts. Conversion maps each enum onto the model's symbology,
 * checksum, caption position, alignment and rotation. For settings the model lacks, it adds a
 * message to the error list. When the series flag is set, the caption becomes a Series appended to
 * the document and linked to the item by a uid.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BrilaRix.Model.LabelNs;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model;

namespace BrilaRix.LMD.Objects {
    /// <summary>
    /// Holds the values read from a barcode record. Measures are hundredths-scaled floats from
    /// Float, and colours are nullable packed 24-bit values from Color.
    /// </summary>
    class LMDBarcodeObject : LMDBaseObject {
        public float BorderWidth { get; set; }
        public ELinePattern BorderPattern { get; set; }
        public int? BorderColor { get; set; }
        public ERotationAngle BarCodeRotation { get; set; }
        public bool PrintBarCodeLetters { get; set; }
        public ECheckDigittype CheckDigit { get; set; }
        public int? BarColor { get; set; }
        public EBarcodeType BarCodeType { get; set; }
        public int? BackgroundColor { get; set; }
        public float BarHeight { get; set; }
        public float BarWidth { get; set; }
        public string Font { get; set; }
        public float CharacterWidth { get; set; }
        public float CharacterHeight { get; set; }
        public string BarcodePrefix { get; set; }
        public string BarcodeSuffix { get; set; }
        public EAlignment BarCodeTextAlignment { get; set; }
        public float DistanceBetweenBars { get; set; }
        public int? FontColor { get; set; }
        public bool UseSeries { get; set; }
        public string BarCodeFormatString { get; set; }
        /// <summary>
        /// Start and Step are read only when UseSeries is set; otherwise they stay null.
        /// </summary>
        public int? Start { get; set; }
        public int? Step { get; set; }
        public int FontSize { get; set; }
        public EBarCodePosition BarCodeTextPosition { get; set; }

        public LMDBarcodeObject(BinaryReader rd) : base(rd) {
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
            BorderPattern = (ELinePattern)Byte();
            Skip(1);
            BorderColor = Color();
            Skip(4);
            // One byte packs two fields: bits 4–5 give the rotation and the low four bits give the
            // symbology. For example, 0x25 gives rotation value 2 and type value 5.
            byte b2 = Byte();
            BarCodeRotation = (ERotationAngle)((b2 & 0x30) >> 4);
            BarCodeType = (EBarcodeType)(b2 & 0x0f);
            // Only bit 0 of this byte decides whether human-readable text is printed; the other
            // bits are ignored.
            PrintBarCodeLetters = ((Byte() & 0x01) != 0);
            Skip(2);
            CheckDigit = (ECheckDigittype)Byte();
            Skip(1);
            BarColor = Color();
            BackgroundColor = Color();
            BarcodePrefix = readVariableString();
            BarcodeSuffix = readVariableString();
            Skip(2);
            BarHeight = Float();
            Skip(2);
            BarWidth = Float();
            Skip(14);
            Font = readVariableString();
            FontSize = Short();
            Skip(2);
            CharacterWidth = Float();
            Skip(2);
            CharacterHeight = Float();
            BarCodeTextPosition = (EBarCodePosition)Byte();
            Skip(1);
            // Only the low two bits select the alignment, so the value is always in the range 0–3.
            BarCodeTextAlignment = (EAlignment)(Byte() & 0x3);
            Skip(3);
            DistanceBetweenBars = Float();
            FontColor = Color();
            Skip(10);
            // Bit 0 is the series flag, and it also decides whether the Start and Step integers
            // follow the format string below.
            UseSeries = (Byte() & 0x1) != 0;
            Skip(3);
            BarCodeFormatString = readVariableString();
            // These two reads are conditional, so the final Skip(14) starts at an offset eight
            // bytes later when UseSeries is true.
            if (UseSeries) {
                Start = Int();
                Step = Int();
            }
            Skip(14);
        }



        /// <summary>
        /// Always throws, because barcodes need the label index and label count. Callers must use
        /// the four-argument overload instead.
        /// </summary>
        internal override ContentItem BrilaRixObject(ref Document document, ref LMDErrorList messages) {
            throw new Exception("Call the other one");
        }

        /// <summary>
        /// Builds the BarcodeItem. The individualLabels and labelIndex arguments feed only the
        /// series numbering, where individualLabels makes the series cover one label instead of a
        /// whole page.
        /// </summary>
        internal ContentItem BrilaRixObject(ref Document document, bool individualLabels, int labelIndex, ref LMDErrorList messages) {
            BarcodeItem item = new BarcodeItem();
            this.FillInBrilaRix(item, ref messages);
            if (this.BorderPattern != ELinePattern.NONE) {
                Pen pen = new Pen();
                Pen p;
                // A single Pen object serves all four sides, so the colour, thickness and pattern
                // set after this assignment apply to every side.
                item.Border.TopBorder = p = item.Border.BottomBorder = item.Border.LeftBorder = item.Border.RightBorder = pen;
                if (this.BorderColor != null) {
                    pen.Color = (int)this.BorderColor;
                }
                pen.Thickness = MilliMetersToPoints(this.BorderWidth);
                pen.Pattern = LinePatternToPenPattern(this.BorderPattern, ref messages);
            }
            item.Style = new Style();
            if (this.BackgroundColor != null) {
                // X6 writes the packed colour as six hex digits; for example, 0x00FF80 becomes
                // "#00FF80".
                item.Style.BackgroundColor = "#" + this.BackgroundColor.Value.ToString("X6");
            }
            item.StartPrefix = this.BarcodePrefix;
            item.StopPrefix = this.BarcodeSuffix;
            // Each supported type maps to one symbology. JAPANESE only records a message and does
            // not assign Symbology.
            switch (this.BarCodeType) {
                case EBarcodeType.JAN8:
                    item.Symbology = BarcodeSymbology.EanJan8;
                    break;
                case EBarcodeType.JAN13:
                    item.Symbology = BarcodeSymbology.EanJan13;
                    break;
                case EBarcodeType.ITF:
                    item.Symbology = BarcodeSymbology.Interleaved2Of5;
                    break;
                case EBarcodeType.NW7:
                    item.Symbology = BarcodeSymbology.Codabar;
                    break;
                case EBarcodeType.CODE39:
                    item.Symbology = BarcodeSymbology.Code39;
                    break;
                case EBarcodeType.CODE128:
                    item.Symbology = BarcodeSymbology.Code128Auto;
                    break;
                case EBarcodeType.UPC_A:
                    item.Symbology = BarcodeSymbology.UpcA;
                    break;
                case EBarcodeType.UPC_E:
                    item.Symbology = BarcodeSymbology.UpcESystem0;
                    break;
                case EBarcodeType.UCC_EAN128:
                    item.Symbology = BarcodeSymbology.Ucc128;
                    break;
                case EBarcodeType.JAPANESE:
                    messages.Add("Japanese barcode symbology currently unsupported");
                    break;
            }
            // Check digits map one-to-one; a value outside these cases leaves ChecksumType
            // unassigned.
            switch (this.CheckDigit) {
                case ECheckDigittype.MOD103:
                    item.ChecksumType = ChecksumType.Mod103;
                    break;
                case ECheckDigittype.MOD16:
                    item.ChecksumType = ChecksumType.Mod16;
                    break;
                case ECheckDigittype.MOD43:
                    item.ChecksumType = ChecksumType.Mod43;
                    break;
                case ECheckDigittype.NONE:
                    item.ChecksumType = ChecksumType.None;
                    break;
                case ECheckDigittype.MOD10:
                    item.ChecksumType = ChecksumType.Mod10;
                    break;
            }
            switch (this.BarCodeTextPosition) {
                case EBarCodePosition.OVER:
                    item.CaptionPosition = CaptionPosition.Top;
                    break;
                case EBarCodePosition.UNDER:
                    item.CaptionPosition = CaptionPosition.Bottom;
                    break;
                // Under-middle has no model equivalent, so it falls back to Bottom with a message.
                case EBarCodePosition.UNDERMIDDLE:
                    messages.Add("'Under middle' barcode text positioning unsupported");
                    item.CaptionPosition = CaptionPosition.Bottom;
                    break;
            }
            switch (this.BarCodeTextAlignment) {
                // Block alignment has no caption equivalent, so it becomes Center with a message.
                case EAlignment.BLOCK:
                    messages.Add("'Block' alignment in bar code readable text unsupported");
                    item.CaptionAlign = Allign.Center;
                    break;
                case EAlignment.CENTER:
                    item.CaptionAlign = Allign.Center;
                    break;
                case EAlignment.LEFT:
                    item.CaptionAlign = Allign.Left;
                    break;
                case EAlignment.RIGHT:
                    item.CaptionAlign = Allign.Right;
                    break;
            }
            if (UseSeries) {
                item.CaptionSeries = new SeriesHolder();
                Series s = new Series();
                s.Style = new Style();
                if (this.FontColor != null) {
                    s.Style.Color = "#" + this.FontColor.Value.ToString("X6");
                }
                // A zero font size means the size comes from the character height, converted from
                // millimetres to points; for example, 10 mm gives about 28.35 pt.
                if (this.FontSize != 0) {
                    s.Style.FontSize = this.FontSize;
                } else {
                    s.Style.FontSize = MilliMetersToPoints(this.CharacterHeight);
                    messages.CharacterWidth();
                }
                s.Style.TextAlign = TextAlign(this.BarCodeTextAlignment);
                // The list is created on first use, so the first series added to a document starts
                // it.
                if (document.Series == null) {
                    document.Series = new List<Series>();
                }
                document.Series.Add(s);
                // The uid comes from the Series instance's hash code and links the caption to its
                // series entry.
                s.Uid = s.GetHashCode().ToString();
                item.CaptionSeries.SeriesUid = s.Uid;
                // This runs after item.Style.BackgroundColor was set above, so the series shares
                // the barcode's background, or null.
                s.Style.BackgroundColor = item.Style.BackgroundColor;
                s.LabelIdx = labelIndex;
                // With a full-page layout the count is rows times columns; for example, 3 rows and
                // 4 columns give 12.
                s.LabelCount = individualLabels ? 1 : document.Format.Page.Layout.Rows * document.Format.Page.Layout.Columns;
                // Start and Step are non-null here, because the constructor reads them whenever
                // UseSeries is true.
                LMDFormatString fas = new LMDFormatString(this.BarCodeFormatString, (int)this.Start, (int)this.Step, (int)s.LabelCount);
                s.Parts = fas.PartList;
            } else {
                // Without a series, the format string is used as the literal caption.
                item.Caption = this.BarCodeFormatString;
            }
            // Bar height and width are copied as read, without the millimetre-to-point conversion
            // used for pens and fonts.
            item.BarDimensions = new Size();
            item.BarDimensions.Height = this.BarHeight;
            item.BarDimensions.Width = this.BarWidth;
            item.HumanReadableText = this.PrintBarCodeLetters;
            // R0 leaves Angle untouched.
            switch (this.BarCodeRotation) {
                case ERotationAngle.R90:
                    item.Angle = 90;
                    break;
                case ERotationAngle.R180:
                    item.Angle = 180;
                    break;
                case ERotationAngle.R270:
                    item.Angle = 270;
                    break;
                case ERotationAngle.R0:
                    break;
            }
            // This notice is added on every conversion, whatever DistanceBetweenBars holds.
            messages.Add("Distance between borders setting in bar code is unupported");
            return item;
        }
    }
}
