/*
 * Turns model Style values into WPF text settings and draws text parts onto a canvas, all through
 * one shared instance. GetEffectiveStyle resolves a style by cloning the parent, or a default
 * Arial size-5 style, and laying the child's set values over it. DrawText and ToFormattedText
 * build on that result. They scale the font size by 4/3 and divide it by the point-to-units
 * factor, then map CSS-like keyword strings to typeface, alignment, decorations and colors.
 * Unknown keywords fall back to a default instead of throwing. WordWrap and GetLineHeight are
 * standalone helpers for splitting strings and reading line-height values.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Gdi;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BrilaRix.CommonUtils;
using BrilaRix.PrintDoc.Utils;
using log4net;
using Brush = System.Windows.Media.Brush;
using FontFamily = System.Drawing.FontFamily;
using FontStyle = System.Windows.FontStyle;
using FontWeight = System.Windows.FontWeight;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// Collection of method helping to work with text.
    /// </summary>
    public class TextUtils
    {
        /// <summary>
        /// Normalization factor used in different calculations.
        /// </summary>
        private const double FontNormalizationFactor = 4.0 / 3;
        /// <summary>
        /// Default culture info.
        /// </summary>
        protected CultureInfo defCultureInfo = CultureInfo.CurrentUICulture;
        /// <summary>
        /// Default font family
        /// </summary>
        protected string defFontFamily = "Arial";
        /// <summary>
        /// Default font size used in calculations.
        /// </summary>
        protected int defFontSize = 5;
        /// <summary>
        /// The culture inifo used in all calculation.
        /// </summary>
        private static readonly CultureInfo CultureInfo = new CultureInfo("en-US");
        /// <summary>
        /// Default flow direction.
        /// </summary>
        protected FlowDirection defFlowDirection;
        /// <summary>
        /// Default style.
        /// </summary>
        protected BrilaRix.Model.Style defStyle;
        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static readonly TextUtils _instance = new TextUtils();

        /// <summary>
        /// Static instance.
        /// </summary>
        /// <returns>Returns singleton instance of this class</returns>
        public static TextUtils GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Splits the text into lines not longer than <paramref name="maxLineLength"/>,
        /// breaking after spaces and punctuation where possible.
        /// </summary>
        public static List<string> WordWrap(string text, int maxLineLength)
        {
            // Each pass searches backward from start + maxLineLength for a break character and
            // cuts just after it, so the break character stays on the line it ends.
            List<string> lines = new List<string>();
            int end;
            int start = 0;
            char[] trimChars = { ' ', '\r', '\n', '\t' };
            do
            {
                // Example: "Hello world again" with max 8. From index 8 the search back finds the
                // space at 5, giving end 6 and "Hello". From 14 it finds the space at 11, giving
                // end 12 and "world". Since 12 + 8 > 17, the rest, "again", is taken whole.
                end = start + maxLineLength > text.Length
                    ? text.Length
                    : text.LastIndexOfAny(new[] { ' ', ',', '.', '?', '!', ':', ';', '-', '\n', '\r', '\t' },
                        Math.Min(text.Length - 1, start + maxLineLength)) + 1;
                // LastIndexOfAny scans all the way back to index 0, so it can find a break before
                // start or none at all. Either way end ≤ start, and the text is cut hard at
                // maxLineLength. Example: "abcdefghij" with max 4 gives "abcd", "efgh", "ij".
                if (end <= start)
                {
                    end = Math.Min(start + maxLineLength, text.Length);
                }
                // Only whitespace is trimmed, so punctuation remains. An empty input runs the loop
                // once and returns a single empty string.
                lines.Add(text.Substring(start, end - start).Trim(trimChars));
                start = end;
            } while (end < text.Length);
            return lines;
        }

        /// <summary>
        /// Program logger.
        /// </summary>
        private static readonly ILog AnotarLogger = LogManager.GetLogger("BrilaRix.PrintDoc.TextUtils");

        /// <summary>
        /// Shared helpers: PenUtil parses color strings into nullable Colors, and FontInfoUtil
        /// builds the FontInfo passed to the canvas.
        /// </summary>
        protected BrushConverter brushConverter = new BrushConverter();
        protected PenUtil PenUtil = PenUtil.GetInstance();
        protected FontInfoUtil FontInfoUtil = FontInfoUtil.GetInstance();

        /// <summary>
        /// Field initializers run before this body, so defFontFamily and defFontSize already hold
        /// "Arial" and 5. defStyle is the base that GetEffectiveStyle clones when no parent style
        /// is given.
        /// </summary>
        protected TextUtils()
        {
            defStyle = new BrilaRix.Model.Style();
            defStyle.FontFamily = defFontFamily;
            defStyle.FontSize = defFontSize;
        }

        /// <summary>
        /// The background flag picks what this call paints. True only fills bounds with the
        /// background color. False draws the glyphs and any underline or line-through. Each call
        /// does one of the two.
        /// </summary>
        public void DrawText(TextPart text, Rect bounds, BrilaRix.Model.Style parentStyle, RenderingContext renderingContext, bool background)
        {                        
            var effStyle = GetEffectiveStyle(parentStyle, text);
            // Transform may return a different TextPart; only the local variable is replaced.
            text = Transform(text, effStyle);
            // Example: FontSize 12 times 4/3 is 16, and with PointToUnitsScaleFactor 2 the size is
            // 8. A missing FontSize counts as 1.
            double fontSize = FontNormalizationFactor * (effStyle.FontSize ?? 1) / renderingContext.PointToUnitsScaleFactor;
            FontInfo fontInfo = FontInfoUtil.ToFontInfo(effStyle);
            // Only outFontSize is carried forward: for "sub" or "super" the size becomes 60%, e.g.
            // 8 becomes 4.8, and it replaces the FontInfo size.
            BaselineAlignment baselineAlignment = GetBaselineAlignment(effStyle.VerticalAlign, fontSize, out var outFontSize);
            fontInfo.FontSize = (float) outFontSize;
            ICanvas canvas = renderingContext.Canvas;
            if (background)
            {
                if (!String.IsNullOrEmpty(effStyle.BackgroundColor))
                {
                    // A color that PenUtil cannot parse gives a transparent brush instead of an
                    // exception.
                    Color backound = PenUtil.GetColor(effStyle.BackgroundColor) ?? Colors.Transparent;
                    IBrush brush = canvas.CreateBrush(backound);
                    canvas.DrawRectangle(brush, null, bounds);
                }
            }
            else
            {
                // Text is placed at the top-left corner of bounds; the decorations below are
                // positioned from that same corner.
                canvas.DrawText(text.Text, fontInfo, bounds.TopLeft);
                if (effStyle.TextDecoration != null && effStyle.TextDecoration.Contains("underline"))
                {
                    // Underline position starts right after "descent".
                    // So, put it baselineOffset = bounds.Height(actualized: fontSize) - cellDescent
                    // and make its thickness equal to the UnderlineThickness
                    var fontFamily = new FontFamily(effStyle.FontFamily);
                    // System.Drawing.FontFamily throws ArgumentException if the family name is not
                    // installed, so underlining needs a real font name.
                    float cellDescent = fontFamily.GetCellDescent(System.Drawing.FontStyle.Regular);
                    float cellAscent = fontFamily.GetCellAscent(System.Drawing.FontStyle.Regular);
                    // This makes descent a share of ascent + descent. Example: ascent 800 and
                    // descent 200 give 0.2.
                    cellDescent /= cellAscent + cellDescent;
                    Typeface font = GeTypeface(effStyle);
                    // Example: height 12, outFontSize 10 and descent share 0.2 give offset 10.
                    // With an underline thickness of 0.1 em the line is 1 unit thick, and its
                    // centre moves to 10.5 so the top edge sits at 10. The line extends past the
                    // right edge by its thickness.
                    double baselineOffset = bounds.Height - outFontSize * cellDescent;
                    double underlineThickness = outFontSize * font.UnderlineThickness;
                    baselineOffset += underlineThickness / 2;
                    IPen pen = canvas.CreatePen(PenUtil.GetColor(effStyle.Color) ?? Colors.Black, underlineThickness, null);
                    canvas.DrawLine(pen, new Point(bounds.X, bounds.Y + baselineOffset),
                        new Point(bounds.X + bounds.Width + underlineThickness, bounds.Y + baselineOffset));
                }
                if (effStyle.TextDecoration != null && effStyle.TextDecoration.Contains("line-through"))
                {
                    Typeface font = GeTypeface(effStyle);
                    double baselineOffset = outFontSize * (font.FontFamily.Baseline - font.StrikethroughPosition);
                    double underlineThickness = outFontSize * font.StrikethroughThickness;
                    IPen pen = canvas.CreatePen(PenUtil.GetColor(effStyle.Color) ?? Colors.Black, underlineThickness, null);
                    canvas.DrawLine(pen, new Point(bounds.X, bounds.Y + baselineOffset),
                        new Point(bounds.X + bounds.Width + underlineThickness, bounds.Y + baselineOffset));
                }
            }
        }

        /// <summary>
        /// Applies neither Transform nor the sub/super reduction. outFontSize returns the plain
        /// scaled size, e.g. 16 for FontSize 12 at scale 1.
        /// </summary>
        public FormattedText ToFormattedText(TextPart text, BrilaRix.Model.Style parentStyle, double pointToUnitsScaleFactor, out double outFontSize)
        {
            BrilaRix.Model.Style effStyle = GetEffectiveStyle(parentStyle, text);
            double fontSize = FontNormalizationFactor * (effStyle.FontSize ?? 1) / pointToUnitsScaleFactor;
            outFontSize = fontSize;
            Typeface font = GeTypeface(effStyle);
            FormattedText formattedText = new FormattedText(text.Text, defCultureInfo, defFlowDirection,
                font, fontSize, (SolidColorBrush) brushConverter.ConvertFrom(effStyle.Color));
            formattedText.SetTextDecorations(GetTextDecorations(effStyle.TextDecoration));
            return formattedText;
        }

        public BrilaRix.Model.Style GetEffectiveStyle(BrilaRix.Model.Style parentStyle, ContentItem contentItem)
        {            
            return GetEffectiveStyle(parentStyle, contentItem.Style);
        }

        public BrilaRix.Model.Style GetEffectiveStyle(BrilaRix.Model.Style parentStyle, BrilaRix.Model.Style style)
        {
            // All changes are made to a Clone of the parent, or of defStyle when there is no
            // parent, and that clone is returned.
            BrilaRix.Model.Style effStyle = parentStyle != null ? (BrilaRix.Model.Style) parentStyle.Clone() : (BrilaRix.Model.Style) defStyle.Clone();

            // A null child style returns the plain clone of the parent.
            if (style != null)
            {
                // String properties are overridden only when IsInherit is false. Example: parent
                // Color "red" and child "inherit" keep "red", while child "blue" gives "blue".
                if (!IsInherit(style.Color))
                {
                    effStyle.Color = style.Color;
                }
                if (!IsInherit(style.BackgroundColor))
                {
                    effStyle.BackgroundColor = style.BackgroundColor;
                }
                if (style.Direction != null)
                {
                    effStyle.Direction = style.Direction;
                }
                if (!IsInherit(style.FontFamily))
                {
                    effStyle.FontFamily = style.FontFamily;
                }
                // FontSize and StrokeWidth count as set only when greater than zero; a null or
                // zero child value keeps the parent's.
                if (style.FontSize > 0)
                {
                    effStyle.FontSize = style.FontSize;
                }
                if (!IsInherit(style.FontStyle))
                {
                    effStyle.FontStyle = style.FontStyle;
                }
                if (!IsInherit(style.FontWeight))
                {
                    effStyle.FontWeight = style.FontWeight;
                }
                // LabelColor and PaperColor are copied with no check, so a null in the child
                // clears the parent's value.
                effStyle.LabelColor = style.LabelColor;

                if (!IsInherit(style.LetterSpacing))
                {
                    effStyle.LetterSpacing = style.LetterSpacing;
                }

                if (!IsInherit(style.LineHeight))
                {
                    effStyle.LineHeight = style.LineHeight;
                }

                // Object-valued properties such as Margins, Size and VerticalStretch override the
                // parent only when not null.
                if (style.Margins != null)
                {
                    effStyle.Margins = style.Margins;
                }
                effStyle.PaperColor = style.PaperColor;

                if (style.Size != null)
                {
                    effStyle.Size = style.Size;
                }

                if (!IsInherit(style.TextAlign))
                {
                    effStyle.TextAlign = style.TextAlign;
                }
                if (!IsInherit(style.TextDecoration))
                {
                    effStyle.TextDecoration = style.TextDecoration;
                }
                if (!IsInherit(style.VerticalAlign))
                {
                    effStyle.VerticalAlign = style.VerticalAlign;
                }
                if (style.VerticalStretch != null)
                {
                    effStyle.VerticalStretch = style.VerticalStretch;
                }
                if (!IsInherit(style.WordWrap))
                {
                    effStyle.WordWrap = style.WordWrap;
                }
                if (!IsInherit(style.Stroke))
                {
                    effStyle.Stroke = style.Stroke;
                }
                if (style.StrokeWidth > 0)
                {
                    effStyle.StrokeWidth = style.StrokeWidth;
                }

                if (!IsInherit(style.StrokeDashArray))
                {
                    effStyle.StrokeDashArray = style.StrokeDashArray;
                }

                if (!IsInherit(style.Border))
                {
                     effStyle.Border = style.Border;
                }

                if (!IsInherit(style.BorderRadius))
                {
                    effStyle.BorderRadius = style.BorderRadius;
                }

                if (!IsInherit(style.Zoom))
                {
                    effStyle.Zoom = style.Zoom;
                }

                if (!IsInherit(style.BoxSizing))
                {
                    effStyle.BoxSizing = style.BoxSizing;
                }

                if (!IsInherit(style.TextTransform))
                {
                    effStyle.TextTransform = style.TextTransform;
                }

                effStyle.Border = style.Border;
                effStyle.Stroke = style.Stroke;
                effStyle.StrokeWidth = style.StrokeWidth;
            }

            return effStyle;
        }

        protected bool IsInherit(string value)
        {            
            // Null, empty, "inherit", "NaN", or any text containing "undefined" count as unset.
            // The match is case-sensitive, so "Inherit" counts as a real value.
            return String.IsNullOrEmpty(value) || "inherit".Equals(value) || "NaN".Equals(value) || value.Contains("undefined");
        }

        /// <summary>
        /// Only the exact lowercase keywords match. Null or anything else gives Normal and a debug
        /// log entry.
        /// </summary>
        public FontStyle GetFontStyle(BrilaRix.Model.Style style)
        {            
            FontStyle fontStyle = FontStyles.Normal;
            AnotarLogger.DebugFormat("GetFontStyle: requsted style -> {0}", (object)style.FontStyle);
            switch (style.FontStyle)
            {
                case "italic":
                    fontStyle = FontStyles.Italic;
                    break;
                case "oblique":
                    fontStyle = FontStyles.Oblique;
                    break;
                case "normal":
                    fontStyle = FontStyles.Normal;
                    break;
                default:
                    AnotarLogger.DebugFormat("createTypeFace: Unknown style {0}. Will be used 'normal'", (object)style.FontStyle);
                    break;
            }
            return fontStyle;
        }

        /// <summary>
        /// Uses the CSS 100–900 scale. "bolder" and "lighter" map to fixed ExtraBold and Light, not
        /// to weights relative to the parent. Unknown or null values give Normal.
        /// </summary>
        public FontWeight GetFontWeight(BrilaRix.Model.Style style)
        {
            var fontWeight = FontWeights.Normal;
            AnotarLogger.DebugFormat("GetFontWeight: requested weight -> {0}", (object)fontWeight);
            switch (style.FontWeight)
            {
                case "normal":
                    fontWeight = FontWeights.Normal;
                    break;
                case "bold":
                    fontWeight = FontWeights.Bold;
                    break;
                case "bolder":
                    fontWeight = FontWeights.ExtraBold;
                    break;
                case "lighter":
                    fontWeight = FontWeights.Light;
                    break;
                case "100":
                    fontWeight = FontWeights.Thin;
                    break;
                case "200":
                    fontWeight = FontWeights.ExtraLight;
                    break;
                case "300":
                    fontWeight = FontWeights.Light;
                    break;
                case "400":
                    fontWeight = FontWeights.Normal;
                    break;
                case "500":
                    fontWeight = FontWeights.Medium;
                    break;
                case "600":
                    fontWeight = FontWeights.DemiBold;
                    break;
                case "700":
                    fontWeight = FontWeights.Bold;
                    break;
                case "800":
                    fontWeight = FontWeights.ExtraBold;
                    break;
                case "900":
                    fontWeight = FontWeights.Black;
                    break;
            }
            return fontWeight;
        }

        public Typeface GeTypeface(BrilaRix.Model.Style style)
        {
            DebugUtil.GetInstance().Assert(style.FontFamily != null, "");
            // Stretch is always Normal; only family, style and weight come from the style.
            return new Typeface(new System.Windows.Media.FontFamily(style.FontFamily), this.GetFontStyle(style), this.GetFontWeight(style), FontStretches.Normal);
        }

        /// <summary>
        /// "justify" maps to Justify here, but GeHorizontalAlignment has no such case and gives
        /// Left for it.
        /// </summary>
        public TextAlignment GeTextAlignment(BrilaRix.Model.Style style)
        {
            AnotarLogger.DebugFormat("GeTextAlignment: alignment->{0}", (object)style.TextAlign);
            switch (style.TextAlign)
            {
                case "left":
                    return TextAlignment.Left;
                case "right":
                    return TextAlignment.Right;
                case "center":
                    return TextAlignment.Center;
                case "justify":
                    return TextAlignment.Justify;
                default:
                    AnotarLogger.DebugFormat("GeTextAlignment: unknown alignment, 'left' will be used ", new object[0]);
                    return TextAlignment.Left;
            }
        }

        public HorizontalAlignment GeHorizontalAlignment(BrilaRix.Model.Style style)
        {
            AnotarLogger.DebugFormat("GeHorizontalAlignment: alignment->{0}", (object)style.TextAlign);
            switch (style.TextAlign)
            {
                case "left":
                    return HorizontalAlignment.Left;
                case "right":
                    return HorizontalAlignment.Right;
                case "center":
                    return HorizontalAlignment.Center;
                default:
                    AnotarLogger.DebugFormat("GeHorizontalAlignment: unknown alignment, 'left' will be used ", new object[0]);
                    return HorizontalAlignment.Left;
            }
        }

        public VerticalAlignment GetVerticalAlignment(BrilaRix.Model.Style style)
        {
            AnotarLogger.DebugFormat("GeVerticalAlignment: alignment->{0}", (object)style.VerticalAlign);
            // Unrecognised or null values return Middle.
            switch (style.VerticalAlign)
            {
                case "top":
                    return VerticalAlignment.Top;
                case "middle":
                    return VerticalAlignment.Middle;
                case "bottom":
                    return VerticalAlignment.Bottom;
                default:
                    AnotarLogger.DebugFormat("GeVerticalAlignment: unknown alignment, 'top' will be used ", new object[0]);
                    return VerticalAlignment.Middle;
            }
        }

        public TextWrapping GetTextWrapping(BrilaRix.Model.Style style)
        {
            AnotarLogger.DebugFormat("GetTextWrapping: wordrap->{0}", (object)style.WordWrap);
            // Only "nowrap" turns wrapping off; every other value, including null, gives Wrap.
            switch (style.WordWrap)
            {
                case "nowrap":
                    return TextWrapping.NoWrap;
                case "char-wrap":
                case "char":
                    return TextWrapping.Wrap;
                default:
                    return TextWrapping.Wrap;
            }
        }

        /// <summary>
        /// Reads space-separated tokens. Example: "underline line-through" adds Underline and
        /// Strikethrough. "none" is skipped and unknown tokens are logged.
        /// </summary>
        public TextDecorationCollection GetTextDecorations(string textDecor)
        {
            // Null returns null instead of an empty collection. An empty string splits into one
            // empty token, which is logged, and gives an empty collection.
            if (textDecor == null)
            {
                return null;
            }
            TextDecorationCollection decorationCollection = new TextDecorationCollection();
            foreach (string token in textDecor.Split(' '))
            {
                switch (token)
                {
                    case "none":
                        continue;
                    case "underline":
                        decorationCollection.Add(TextDecorations.Underline);
                        continue;
                    case "overline":
                        decorationCollection.Add(TextDecorations.OverLine);
                        continue;
                    case "line-through":
                        decorationCollection.Add(TextDecorations.Strikethrough);
                        continue;
                }
                AnotarLogger.DebugFormat("GetTextDecorations: Unsuported text decoration -> {0}", new object[1]
                {
                    token
                });
            }
            return decorationCollection;
        }

        public BaselineAlignment GetBaselineAlignment(string verticalAlign, double fontSize, out double outFontSize)
        {
            outFontSize = fontSize;
            // Only "sub" and "super" change the size, to 60%: 10 becomes 6. Null and unknown
            // values give Baseline with the size unchanged.
            switch (verticalAlign)
            {
                case "baseline":
                    return BaselineAlignment.Baseline;
                case "middle":
                    return BaselineAlignment.Center;
                case "sub":
                    outFontSize *= 0.6;
                    return BaselineAlignment.Subscript;
                case "super":
                    outFontSize *= 0.6;
                    return BaselineAlignment.Superscript;
                case "text-top":
                    return BaselineAlignment.TextTop;
                case "text-bottom":
                    return BaselineAlignment.TextBottom;
                default:
                    return BaselineAlignment.Baseline;
            }
        }

        public Brush GetBrush(string color)
        {
            // Returns null, not a default brush, when the color string cannot be parsed.
            System.Windows.Media.Color? color2 = PenUtil.GetColor(color);
            if (color2 != null)
            {
                return new SolidColorBrush((System.Windows.Media.Color)color2);
            }
            return null;
        }

        public CultureInfo GetCultureInfo()
        {
            // This is the fixed en-US culture; ToFormattedText uses defCultureInfo, the current UI
            // culture, instead.
            return CultureInfo;
        }

        /// <summary>
        /// Only "uppercase" changes anything. It clones the part and upper-cases it with the
        /// current culture; every other value returns the same instance.
        /// </summary>
        public TextPart Transform(TextPart text, BrilaRix.Model.Style style)
        {
            // "capitalize", "uppercase", "lowercase", "none"
            if ("uppercase".Equals(style.TextTransform))
            {
                text = (TextPart)text.Clone();
                text.Text = text.Text.ToUpper();
            }
            return text;
        }

        public float GetLineHeight(BrilaRix.Model.Style style)
        {
            // These keywords mean a multiplier of 1, as does a missing value.
            if (style.LineHeight == null || style.LineHeight.Equals("normal") || style.LineHeight.Equals("inherit") ||
                style.LineHeight.Equals("initial") ) {
                return 1f;
            } else
            {
                // Parsed with the fixed en-US culture so "1.5" reads the same on any system
                // locale. A percentage such as "120%" gives 1.2, and values with a unit such as
                // "12px" fall back to 1.
                string lineHeight = style.LineHeight.Trim();
                float value;
                if (lineHeight.EndsWith("%") &&
                    float.TryParse(lineHeight.Substring(0, lineHeight.Length - 1), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo, out value))
                {
                    return value / 100f;
                }
                // A plain number is used as the multiplier as is, e.g. "2" gives 2. A string like
                // "abc%" fails both parses and gives 1.
                if (float.TryParse(lineHeight, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo, out value))
                {
                    return value;
                }
                return 1f;
            }
        }
    }

}
