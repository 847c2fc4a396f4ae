using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

using log4net;

using System;
using System.Windows;
using System.Windows.Media.TextFormatting;

using Style = BrilaRix.Model.Style;

namespace BrilaRix.PrintDoc.Font
{
    /// <summary>
    /// Cuts accumulated text into lines one block at a time, tracking how far into the text store
    /// formatting has reached.
    /// </summary>
    public class TextRenderer : AbstractRenderer
    {
        private static readonly ILog AnotarLogger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected CustomTextSource TextSource { get; set; }
        protected TextUtils TextUtils { get; set; }
        protected TextFormatter TextFormatter { get; set; }

        /**
         * An index of text start to be formatted.
         */
        protected int TextStorePosition { get; set; }
        protected ParagrapProperties ParagrapProperties { get; set; }

        /// <summary>
        /// Used to tell whether an overflowing wrapped line is still narrower than the whole view.
        /// </summary>
        protected Rect ViewPort;

        protected Style LastTextStyle { get; set; }

        /// <summary>
        /// 1 means no explicit line height, in which case the family line spacing is applied
        /// instead.
        /// </summary>
        protected double RelativeLineHeight = 1;


        protected TextRenderer() { }

        public TextRenderer(double pointToUnitsScaleFactor, Rect viewPort)
        {
            TextSource = new CustomTextSource(pointToUnitsScaleFactor);
            this.TextUtils = PrintDoc.TextUtils.GetInstance();
            TextFormatter = TextFormatter.Create();
            ViewPort = viewPort;
        }

        /// <summary>
        /// Text is transformed by the style before it is stored, so the store holds the transformed
        /// characters.
        /// </summary>
        public void AddText(TextPart text, Style style)
        {
            DebugUtil.GetInstance().Assert(text != null);
            text = TextUtils.Transform(text, style);

            TextSource.AddTextPart(text, style);
            LastTextStyle = style;
        }

        public virtual void SetParagraphStyle(Style style)
        {
            ParagrapProperties = CreateParagraphProperties(style);
        }


        /**
       * Creates a new rendering block with text inside.<br>
       * The method searches inside inner 'TextSource' accumulator to see if there is some text to be flushed.<br>
       * If there is a text in 'TextSource' that is assumed to be a whole paragraph then it is taken and a single
       * text line will be cut. The cut text line is included into the returned block and the 'stream' position
       * that is stored in 'TextStorePosition' filed is updated to the start of next line.
       */

        protected override RenderingBlock CreateRenderingBlock(Gdi.ICanvas canvas,
            Rect freeBlock)
        {
            // Null signals the caller that this paragraph has no more lines.
            if (TextStorePosition >= TextSource.TextLength)
            {
                // no more text in store
                return null;
            }

            TextLine myTextLine = TextFormatter.FormatLine(
                TextSource,
                TextStorePosition,
                freeBlock.Width,
                ParagrapProperties,
                null);

            // A wrapped line that overflowed the free width but would fit the full view width goes
            // to the next line via an end-of-line block, leaving the position unchanged.
            if (myTextLine.HasOverflowed &&
                ParagrapProperties.TextWrapping == TextWrapping.Wrap &&
                myTextLine.WidthIncludingTrailingWhitespace < ViewPort.Width)
            {
                return CreateEolBlock();
            }

            TextProperties textRunProperties;
            double lineHeight = GetLineHeight(myTextLine, out textRunProperties);

            var lineWidth = myTextLine.WidthIncludingTrailingWhitespace;

            Rect textBounds = new Rect(freeBlock.TopLeft, new System.Windows.Size(lineWidth, lineHeight));

            AnotarLogger.DebugFormat("CreateRenderingBlock: myTextLine.Length->{0}", myTextLine.Length);
            // Clamped so the substring never reads past the stored text, since the line length can
            // count the end-of-paragraph run.
            var len = Math.Min(myTextLine.Length, TextSource.Text.Length - TextStorePosition);
            var text = TextSource.Text.Substring(TextStorePosition, len);
            return new RenderingTextBlock(textBounds, myTextLine, (System.Windows.Media.DrawingContext)canvas.NativeImpl, text, textRunProperties);
        }

        /// <summary>
        /// Takes the largest em size among the line's character runs and returns the properties of
        /// the last such run.
        /// </summary>
        protected double GetLineHeight(TextLine myTextLine, out TextProperties textRunProperties)
        {
            textRunProperties = null;
            var lineHeight = -1.0;
            System.Windows.Media.Typeface typeface = null;

            foreach (var textSpan in myTextLine.GetTextRunSpans())
            {
                var characters = textSpan.Value as System.Windows.Media.TextFormatting.TextCharacters;
                if (characters == null || characters.Properties == null)
                {
                    continue;
                }

                textRunProperties = (TextProperties)characters.Properties;

                /* if there are differing em sizes in a string of text, then we must choose an
                 * appropriate height of line that will encompass all of the needed height.
                 */
                if (textRunProperties.FontRenderingEmSize > lineHeight)
                {
                    lineHeight = textRunProperties.FontRenderingEmSize;
                    typeface = textRunProperties.Typeface;
                }
            }

            // Without an explicit relative height the tallest em size is multiplied by its family
            // line spacing; with one the em size is multiplied by that value alone.
            lineHeight = (RelativeLineHeight != 1 ?
                    lineHeight : lineHeight * typeface.FontFamily.LineSpacing)
                * RelativeLineHeight;

            return lineHeight;
        }

        protected virtual ParagrapProperties CreateParagraphProperties(Style style)
        {
            var paragraphProperties = new ParagrapProperties();

            TextProperties defaultTextRunProperties = new TextProperties();
            // Arial is used only for runs without their own properties; every stored part brings
            // its own typeface.
            defaultTextRunProperties.SetTypeface(new System.Windows.Media.Typeface("Arial"));
            paragraphProperties.SetDefTextRunProperties(defaultTextRunProperties);
            paragraphProperties.SetIndent(0);
            paragraphProperties.SetTextAlignment(TextAlignment.Left);
            paragraphProperties.SetLineHeight(0);
            paragraphProperties.SetTextWrapping(TextUtils.GetTextWrapping(style));

            SetRelativeLineHeight(style);

            return paragraphProperties;
        }

        protected virtual void SetRelativeLineHeight(Style style)
        {
            RelativeLineHeight = TextUtils.GetLineHeight(style);
        }

        protected override void AddBlockToRenderingContext(RenderingContext renderingContext, RenderingBlock block)
        {
            base.AddBlockToRenderingContext(renderingContext, block);

            // This code is added to make the overflowed block measurable. 
            if (block is RenderingTextBlock textBlock)
            {
                TextStorePosition += textBlock.TextLength;
            }
        }

        public override void Dispose()
        {
            if (TextFormatter != null)
            {
                TextFormatter.Dispose();
                TextFormatter = null;
            }
        }

        /// <summary>
        /// Flushes pending text first, then adds a zero-width block whose height is the current
        /// line height in the context's unit.
        /// </summary>
        public virtual void AddEndParagraph(RenderingContext renderingContext)
        {
            // перед разрывом параграфа вызываем AddForRendering
            AddForRendering(renderingContext);

            // Adds an end-of-line block of the current text height.
            EndOfLineBlock block = 
                new EndOfLineBlock(new Rect(0, 0, 0, TextSource.GetLineHeight(renderingContext.MeasureUnit)));

            renderingContext.AddRenderingBlock(block);
        }

        public override void AddForRendering(RenderingContext renderingContext)
        {
            base.AddForRendering(renderingContext);
            // Clears the store after each flush so the next paragraph starts at position zero.
            ReInit();
        }

        public virtual void ReInit()
        {
            this.TextSource.Clean();
            this.TextStorePosition = 0;
        }


    }
}
