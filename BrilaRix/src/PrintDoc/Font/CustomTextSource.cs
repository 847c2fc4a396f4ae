/*
 * Supplies WPF's text formatter with styled runs drawn from text parts appended one after another
 * into a single character buffer. AddTextPart turns each part's style into run properties, stores
 * the part under its starting offset and grows Text and TextLength. GetTextRun maps a buffer index
 * back to the part that covers it and returns that part's text from the index to the part's end.
 * Past the end it returns an end-of-paragraph run. Clean empties the buffer so that a new
 * paragraph can be collected.
 */
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace BrilaRix.PrintDoc.Font
{
    
    /**
    * CustomTextSource is a source of text content that is returned during
    * formatting or by caller request.
    */
    public class CustomTextSource : TextSource
    {
        protected static readonly CultureInfo CultureInfo = new CultureInfo("en-us");

        protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();
        protected TextUtils TextUtils = TextUtils.GetInstance();

        /// <summary>
        /// Converts points to WPF's 1/96-inch units (96/72), so a 12 pt font becomes 16 units
        /// before the scale factor is applied.
        /// </summary>
        private static double FONT_NORMALIZATION_FACTOR = 4.0 / 3.0;

        /// <summary>
        /// Keyed by each part's start offset in Text, and sorted so that the lookup can walk the
        /// parts in ascending order.
        /// </summary>
        private SortedDictionary<int, TextPartInfo> _textSpans = new SortedDictionary<int, TextPartInfo>();
        /// <summary>
        /// Divisor applied to every em size; the protected constructor leaves it at 0.
        /// </summary>
        private double _pointToUnitsScaleFactor;

        /// <summary>
        /// This and LineHeightInPt describe only the part added most recently, not the whole
        /// buffer.
        /// </summary>
        protected double FontSizeInPt { get; private set; }
        protected double LineHeightInPt { get; private set; }
        private readonly TextUtils _textUtils = TextUtils.GetInstance();
        private readonly BrushConverter _brushConverter = new BrushConverter();
        private static readonly log4net.ILog AnotarLogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public string Text
        {
            get; private set;
        }

        protected CustomTextSource()
        {
        }

        public CustomTextSource(double pointToUnitsScaleFactor)
        {
            _pointToUnitsScaleFactor = pointToUnitsScaleFactor;
        }


        public virtual int TextLength {get;private set; }

        protected virtual TextProperties CreateTextProperties(Style style)
        {

            var props = new TextProperties();
            props.SetBackgroundBrush((Brush)_brushConverter.ConvertFromString(style.BackgroundColor));
              
            var typeface = _textUtils.GeTypeface(style);
            props.SetTypeface(typeface);

            // A missing font size counts as 1 pt. Example: 12 pt gives 16 units, and a scale
            // factor of 2 then makes it 8.
            double size = FONT_NORMALIZATION_FACTOR * style.FontSize.GetValueOrDefault(1f);

            size /= _pointToUnitsScaleFactor;

            // Keeps the unscaled point size, separate from the scaled em size used for rendering.
            props.FontSizeInPt = style.FontSize ?? 1;

            // The size is passed in and overwritten through the out argument, so the adjusted
            // value is the one set as the hinting and rendering size below.
            props.SetBaselineAlignment(
                _textUtils.GetBaselineAlignment(style.VerticalAlign, size, out size)
            );

            
            props.SetFontHintingEmSize(size);
            props.SetFontRenderingEmSize(size);

            // color the text
            props.SetForegroundBrush((Brush)_brushConverter.ConvertFromString(style.Color));

            // text decorations
            props.SetTextDecorations(_textUtils.GetTextDecorations(style.TextDecoration));

            return props;
        }

        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            throw new NotImplementedException();
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            throw new NotImplementedException();
        }


        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {

            AnotarLogger.DebugFormat("GetTextRun: textSourceCharacterIndex -> {0}", textSourceCharacterIndex);

            // An index at or past the end gives a one-character paragraph end, which stops the
            // formatter from asking for more runs.
            if (textSourceCharacterIndex >= TextLength)
            {
                return new TextEndOfParagraph(1);
            }

            var textPart = FindTextPartByCharPosition(textSourceCharacterIndex);

            // Fallback for an index that no part covers, for example a negative one.
            if (textPart == null)
            {
                DebugUtil.GetInstance().Assert(false);
                return new TextEndOfParagraph(1);
            }

            var textCharacters = (TextPartInfo)textPart;

            AnotarLogger.DebugFormat("GetTextRun: textCharacters -> '{0}'", textCharacters);

            // Example: with parts "Hello" at 0 and " world" at 5, index 7 gives offset 2 and
            // length 6-2=4, so the run is "orld". The formatter then asks for index 11, which
            // returns the paragraph end.
            var offset = textSourceCharacterIndex - textCharacters.Offset;
            var lenght = textCharacters.TextPart.Text.Length - offset;

            DebugUtil.GetInstance().Assert(offset >= 0);

            AnotarLogger.DebugFormat("GetTextRun: offset->{0} len->{1}", offset, lenght);
            AnotarLogger.DebugFormat("GetTextRun: found->{0} ", textCharacters.TextPart.Text.Substring(offset, lenght));

            return new TextCharacters(textCharacters.TextPart.Text, offset, lenght, textCharacters.TextProperties);
        }

        protected virtual TextPartInfo? FindTextPartByCharPosition(int charPos)
        {

            // Try to find the first TextPart that starts at or before startAt.
            int startPos = -1;
            TextPartInfo? result = null;

            DebugUtil.GetInstance().Assert(charPos >= 0);

            // This is a linear scan. Because the keys ascend, the loop stops at the first part
            // that starts beyond charPos and keeps the last part that starts at or before it.
            // Example: keys 0 and 5 with charPos 3 give the part at 0.
            foreach (KeyValuePair<int, TextPartInfo> item in this._textSpans)
            {
                int currStart = item.Key;
                if (charPos >= startPos && charPos < currStart) break;
                result = item.Value;
                startPos = currStart;
            }

            return result;
        }

        public virtual void AddTextPart(TextPart text, Style style)
        {

            TextProperties textProps = CreateTextProperties(style);

            // These are set before the empty-text check, so even an ignored empty part changes the
            // size and line height.
            FontSizeInPt = style.FontSize ?? 1;

            // Example: 12 pt with a family line spacing of 1.15 gives 13.8 pt.
            LineHeightInPt = FontSizeInPt * (textProps.Typeface.FontFamily.LineSpacing);

            if (style.LineHeight != null)
            {
                // Multiplies the line height by the style's relative line height.
                SetLineHeight(style);
            }

            


            if (text?.Text == null || text.Text.Length == 0)
            {
                AnotarLogger.WarnFormat("AddTextPart: empty TextPart will be ignored");
                return;
            }

            var myLine = text.Text.Length;
            // текущий символ + длинна, именно тут добавляется линия в наш список, для того чтобы найти по позиции нужную линию
            _textSpans.Add(TextLength, new TextPartInfo(text, textProps, TextLength));
            this.TextLength += myLine;
            Text += text.Text;
        }

        /// <summary>
        /// A null unit returns points; any other unit is converted by MeasureUtil.
        /// </summary>
        public double GetLineHeight(Unit? unit) {

            if (unit == null)
            {
                return LineHeightInPt;
            }

            return MeasureUtil.WpfGetMeasure(LineHeightInPt, unit.Value);
        }

        protected void SetLineHeight(Style style)
        {
            var relativeLineHeight = TextUtils.GetLineHeight(style);
            LineHeightInPt *= relativeLineHeight;
        }

        /// <summary>
        /// FontSizeInPt and LineHeightInPt are not reset, so GetLineHeight still reports the last
        /// part's value after a Clean.
        /// </summary>
        public virtual void Clean()
        {
            this.TextLength = 0;
            _textSpans.Clear();
            Text = "";
        }


        /// <summary>
        /// Pairs a text part with its run properties and its start offset in the combined buffer.
        /// </summary>
        protected struct TextPartInfo
        {
            private readonly TextPart _textPart;
            private readonly TextProperties _textProperties;
            private readonly int _offset;

            public TextPartInfo(TextPart textPart, TextProperties textProperties, int offset)
            {
                _textPart = textPart;
                _textProperties = textProperties;
                _offset = offset;
            }

            public TextPart TextPart => _textPart;

            public TextProperties TextProperties => _textProperties;

            public int Offset => _offset;

            /// <summary>
            /// Used by the debug log in GetTextRun.
            /// </summary>
            public override string ToString()
            {
                if (_textPart == null)
                {
                    return "_textPart is null";
                }

                return TextPart.Text;
            }
        }
    }
}
