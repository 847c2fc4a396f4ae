/*
 * Turns a document's labels into embosser print jobs, one per label that yields data. For each
 * label it creates a builder for the document's printer type, feeds it the label's inline text
 * with line styles that fall back to the label style, and then asks it for a print using the
 * label's vertical alignment. CreateBuilder works out the page and label margins and the usable
 * label size in inches, then converts them into the units the chosen builder expects. The unit
 * mode chosen at construction drives every inch and pixel conversion. A WPF measurement of the
 * letter "W" sizes characters for the first builder only.
 */
namespace BrilaRix.PrintDoc.Embosser
{
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Media;
    using BrilaRix.Model;
    using BrilaRix.Model.LabelNs;
    using BrilaRix.PrintDoc.Embosser.Model;
    using Font = BrilaRix.Model.Font;
    using BrilaRix.PrintDoc.Utils;
    using Model;

    public class DocToEmbosTrasformer
    {
        /// <summary>
        /// Multiplier applied only on the EmbosPrintBuilder path, to the label width and the
        /// character width, and nowhere else.
        /// </summary>
        private const double _embosserCoefficient = 1.098;

        public enum EmbosUnit
        {
            Px,
            Dcmm
        }

        /// <summary>
        /// Fixed at construction and read by InchToEmbosserUnits and PxsToEmbosserUnits, so it sets
        /// the units of every EmbosPrintBuilder offset and of the measured text size.
        /// </summary>
        private readonly EmbosUnit units;

        /// <summary>
        /// Defaults to Dcmm, which gives 254 units per inch.
        /// </summary>
        public DocToEmbosTrasformer() : this(EmbosUnit.Dcmm)
        {
        }

        public DocToEmbosTrasformer(EmbosUnit units)
        {
            this.units = units;
        }

        public List<EmbosPrint> Transform(Document doc)
        {
            return Transform(doc, doc.Labels);
        }

        /// <summary>
        /// Each label gets a fresh builder, so no lines carry over between labels. A label whose
        /// builder yields no data adds no print, which means the result can be shorter than the
        /// list of labels, or empty.
        /// </summary>
        public List<EmbosPrint> Transform(Document doc, List<Label> labels)
        {
            List<EmbosPrint> prints = new List<EmbosPrint>();
            foreach (var label in labels)
            {
                IEmbossPrintBuilder builder = CreateBuilder(doc);               
                // A label with empty inline content still builds a print. It is kept only if
                // ContainsAnyData reports data.
                if (!label.InlineContent.IsEmpty())
                {
                    foreach (ContentItem ci in label.InlineContent)
                    {
                        if (ci is TextPart)
                        {
                            // A bare text part becomes one text label. Its own alignment and wrap
                            // settings win, and the label's style fills in any that are missing.
                            builder.AddTextLabel(((TextPart)ci).Text,TransformLineStyle(ci.Style, label.Style));                            
                        }
                        else if (ci is Paragraph)
                        {
                            Paragraph p = (Paragraph)ci;
                            StringBuilder content = new StringBuilder();                           
                            // A paragraph's parts are joined with no separator into one string.
                            // Text parts and series holders supply text, and any other item adds
                            // an empty string.
                            foreach(ContentItem i in p.Content)
                            {
                                string nextItemText = "";

                                if (i is TextPart)
                                {
                                    nextItemText = (i as TextPart).Text;
                                }
                                else if (i is SeriesHolder)
                                {
                                    nextItemText = (i as SeriesHolder).TextValue;

                                }

                                content.Append(nextItemText);
                              
                            }
                            builder.AddTextLabel(content.ToString(), TransformLineStyle(p.Style, label.Style));

                        }                        
                    }
                }

                // The print takes its vertical alignment from the label style alone.
                // EmbosLabelStyle replaces a missing or unknown value with "middle".
                var print = builder.BuildPrint(TransformLabelStyle(label.Style));
                if (print.ContainsAnyData())
                    prints.Add(print);
            }

            return prints;
        }

        protected IEmbossPrintBuilder CreateBuilder(Document doc)
        {
            // An exact match on this printer type name selects EmbosPrintBuilder (0). Every other
            // name selects Embos400PrintBuilder (1).
            int embosFont = doc.Format.PrinterType.Name == "PES 197 / PES 197E" ? 0 : 1;
            int fontType = 1;
            int spacing = 10;
            float pageMarginLeft = 0;
            float pageMarginBottom = 0;
            float pageMarginRight = 0;
            float pageMarginTop = 0;

            // Without page margins, all four page margins stay 0 inches.
            if (doc.Format.Page.Margins != null)
            {
                pageMarginLeft = doc.Format.Page.Margins.Left;
                pageMarginBottom = doc.Format.Page.Margins.Bottom;
                pageMarginRight = doc.Format.Page.Margins.Right;
                pageMarginTop = doc.Format.Page.Margins.Top;
            }

            float labelMarginLeft = 0;
            float labelMarginTop = 0;
            float labelMarginRight = 0;
            float labelMarginBottom = 0;

            // Label margins come from the document style and stay 0 when either the style or its
            // margins are null.
            if (doc.Style != null && doc.Style.Margins != null)
            {
                labelMarginLeft = doc.Style.Margins.Left;
                labelMarginTop = doc.Style.Margins.Top;
                labelMarginRight = doc.Style.Margins.Right;
                labelMarginBottom = doc.Style.Margins.Bottom;
            }

            // Usable label area in inches, with left/right and top/bottom label margins removed.
            // Page margins only shift the origin.
            float effectiveLabelWidth = doc.Format.Dimensions.Label.Width - labelMarginLeft -labelMarginRight;
            float effectiveLabelHeight = doc.Format.Dimensions.Label.Height - labelMarginTop - labelMarginBottom; ;

            Font font = doc.Format.Decoration.Font;
            // Measures one "W" with no extra spacing. The result holds width, height and line
            // height in the unit mode.
            double[] textSize = CalculateTextSize(font.Name, "W", font.Size, 0);
            
            if (embosFont==0)
            {
                // Builds the EmbosPrintBuilder format. Offsets and sizes are inch values converted
                // to whole units, for example a 0.5 inch margin in Dcmm gives 127. Only width and
                // character width get the coefficient.
                return new EmbosPrintBuilder(new EmbosFormat
                {
                    Font = fontType,
                    Spacing = spacing,
                    LeftOffset = (int)(InchToEmbosserUnits(pageMarginLeft + labelMarginLeft) ),
                    BottomOffset = (int)(InchToEmbosserUnits(pageMarginBottom + labelMarginBottom) ),
                    Width = (int)(InchToEmbosserUnits(effectiveLabelWidth)*_embosserCoefficient),
                    Height = (int)(InchToEmbosserUnits(effectiveLabelHeight)),
                    CharWidth = textSize[0] * _embosserCoefficient,
                    CharHeight = textSize[1],
                    LineHeight = textSize[2]
                 }) ;
            }
            else
            {
               
                
                // Builds the Embos400PrintBuilder format in millimetres, which that builder then
                // rescales. CharWidth carries the raw font size because its constructor reads it
                // to choose a font. LineHeight is a fixed 5.1 mm.
                return new Embos400PrintBuilder(new EmbosFormat
                {                    
                    Font = fontType,
                    Spacing = spacing,
                    LeftOffset = (InchToMM(pageMarginLeft + labelMarginLeft)),
                    BottomOffset = (InchToMM(pageMarginBottom + labelMarginBottom)),                                      
                    RightOffset = (InchToMM(pageMarginRight  + labelMarginRight)),                    
                    TopOffset = (InchToMM(pageMarginTop  + labelMarginTop)),                    
                    Width = (InchToMM(effectiveLabelWidth)),
                    Height = (InchToMM(effectiveLabelHeight)),
                    CharWidth = font.Size,
                    CharHeight = font.Size,
                    LineHeight = 5.1,

                });

            }
        }

        /// <summary>
        /// Any enum value other than Px and Dcmm reaches the throw. For example, 2 inches gives 192
        /// in Px and 508 in Dcmm.
        /// </summary>
        protected double InchToEmbosserUnits(float inchValue)
        {
            switch (units)
            {
                case EmbosUnit.Px:
                    return inchValue * 96;
                case EmbosUnit.Dcmm:
                    return (inchValue * 254);
            }

            throw new System.ArgumentException("Invalid units");
        }

        /// <summary>
        /// Treats the input as 96-pixels-per-inch values. For example, 16 px stays 16 in Px and
        /// becomes about 42.33 in Dcmm.
        /// </summary>
        protected double PxsToEmbosserUnits(double pxsValue)
        {
            switch (units)
            {
                case EmbosUnit.Px:
                    return pxsValue;
                case EmbosUnit.Dcmm:
                    return pxsValue*254/96;
            }

            throw new System.ArgumentException("Invalid units");
        }

        /// <summary>
        /// Always converts from 254-per-inch units back to 96-per-inch pixels, whatever the unit
        /// mode is.
        /// </summary>
        protected double EmbosserUnitsToPxs(double unitValue)
        {
            return unitValue*96/254;
        }

        protected double InchToMM(double inch)
        {
            return (inch * 25.4);
        }

        /// <summary>
        /// The item's value wins wherever it is not null. Otherwise the parent style's value is
        /// used, and it may itself be null.
        /// </summary>
        protected EmbosLineStyle TransformLineStyle(Style itemStyle, Style parentStyle)
        {
            return new EmbosLineStyle
            {
                HorizontalAlign = itemStyle.TextAlign ?? parentStyle.TextAlign,
                WordWrap = itemStyle.WordWrap ?? parentStyle.WordWrap
            };
        }

        protected EmbosLabelStyle TransformLabelStyle(Style labelStyle)
        {
            return new EmbosLabelStyle(labelStyle.VerticalAlign);
        }

        /// <summary>
        /// Converts the point size to WPF pixels at 96/72, so 12 pt becomes 16 px. The text is then
        /// formatted in the given family with normal style and weight and expanded stretch.
        /// </summary>
        public double[] CalculateTextSize(string fontFamily, string text, float sizePt, int ptHorizontalSpacing)
        {
            double textHeightPx = sizePt * 96.0f/72.0f;
            double horizontalSpacingPx = ptHorizontalSpacing * 96.0 / 72.0;

            FormattedText formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(new System.Windows.Media.FontFamily(fontFamily), System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, System.Windows.FontStretches.Expanded),
                textHeightPx,
                Brushes.Black);

            // Returns measured width plus spacing, the em height in pixels, and the formatted
            // text's line height, each converted by PxsToEmbosserUnits.
            return new [] { PxsToEmbosserUnits(formattedText.Width + horizontalSpacingPx), PxsToEmbosserUnits(textHeightPx), PxsToEmbosserUnits(formattedText.Height) };
        }

    }
}
