/*
 * Wraps one formatted text line, the drawing context it will be drawn into and the bounds it
 * occupies. Draw puts the line at the bounds' left edge and centres it vertically within them.
 * Dispose releases the line.
 */
using BrilaRix.Model;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace BrilaRix.PrintDoc.Font
{
    public class RenderingTextBlock : RenderingBlock
    {
        private readonly TextLine textLine;
        private readonly DrawingContext drawingContext;
        private readonly string _text;
        private TextProperties _textProperties;

        public RenderingTextBlock(
            Rect bounds,
            TextLine textLine,
            DrawingContext drawingContext,
            string textRepresentation,
            TextProperties textProperties)
        {
            this.textLine = textLine;
            this.drawingContext = drawingContext;
            Bounds = bounds;
            this._text = textRepresentation;
            _textProperties = textProperties;
        }

        public override void Draw()
        {
            var capsHeight = _textProperties.Typeface.CapsHeight;
            var yShift = (this.Bounds.Height - this.textLine.Height)/2;
            textLine.Draw(drawingContext, new Point(this.Bounds.X, this.Bounds.Y + yShift), InvertAxes.None);
        }

        /// <summary>
        /// The number of source characters this line consumed, which the caller adds to its
        /// position in the text.
        /// </summary>
        public int TextLength => textLine.Length;

        public override void Dispose()
        {
            textLine?.Dispose();
        }

        /// <summary>
        /// Reports whether the formatter had to cut the line short.
        /// </summary>
        public bool IsTextTruncated()
        {
            return textLine.IsTruncated;
        }

        public override string ToString()
        {
            return string.Format("RenderingTextBlock{{ text='{0}', width={1}, height={2}, wasTruncated={3}, bounds={4} }}",
                _text,
                textLine.WidthIncludingTrailingWhitespace,
                textLine.Height,
                textLine.IsTruncated,
                Bounds);
        }
    }
}
