/*
 * Lays out label text for the other embosser model as numeric command strings, in the units chosen
 * by the transformer. AddTextLabel uppercases and filters text, splits it on newlines, and wraps
 * it to MaxCharactersInLine using its own word and char wrap code. BuildPrint stacks the lines
 * downward from the label top in a Y axis that grows upward. It places each line's characters in
 * the middle of their line height and skips any line past the fifteenth or below the label bottom.
 */
namespace BrilaRix.PrintDoc.Embosser
{

    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using BrilaRix.PrintDoc.Embosser.Model;
    using BrilaRix.PrintDoc.Utils;

    public class EmbosPrintBuilder : IEmbossPrintBuilder
    {
        /// <summary>
        /// Lines after this count are still walked and use space, but are not emitted.
        /// </summary>
        private const int MaxLinesInLabel = 15;

        public List<RawLineData> RawLines { get; set; }

        private readonly EmbosFormat _format;

        public EmbosPrintBuilder(EmbosFormat format)
        {
            _format = format;
            RawLines = new List<RawLineData>();
            // Whole characters that fit, truncated. For example, a width of 557 with a CharWidth
            // of 25 gives 22.
            MaxCharactersInLine = (int)(format.Width / format.CharWidth);
        }

        public int MaxCharactersInLine { get; set; }

        public void AddTextLabel(string text, EmbosLineStyle style)
        {
            string processedText = TrunkNotSupportedCharacters(text.ToUpper());
            var lines = SplitAndWrapTextIntoLines(processedText, style);
            // Line height is rounded up to whole units, so the sum in BuildPrint can be slightly
            // more than the text really needs.
            foreach (var line in lines)
                RawLines.Add(new RawLineData(line, style, (int) System.Math.Ceiling(_format.LineHeight)));
        }

        public EmbosPrint BuildPrint(EmbosLabelStyle labelStyle)
        {
            EmbosPrint print = new EmbosPrint(null);
            double calculatedTextHeight = 0;
            foreach (var rawLine in RawLines)
                calculatedTextHeight += rawLine.LineHeight;

            // Y counts up from the bottom, so the first line starts at the top edge. "top", like
            // any unknown value, keeps it there.
            double positionY = _format.Height;
            // When the text is too tall, alignment is ignored and lines run from the top until
            // they go below zero.
            if (calculatedTextHeight < _format.Height)
            {
                if ("middle".Equals(labelStyle.VerticalAlign))
                    positionY = _format.Height - (_format.Height - calculatedTextHeight) / 2;
                else if ("bottom".Equals(labelStyle.VerticalAlign))
                    positionY = calculatedTextHeight;
            }

            int lineCount = 0;
            foreach (RawLineData rawLine in RawLines)
            {
                // The line height is subtracted before drawing, so positionY becomes the line's
                // lower edge.
                positionY -= rawLine.LineHeight;
                // lineCount rises even for skipped lines, so the 15-line cap counts every laid-out
                // line, including those below the bottom.
                if (lineCount < MaxLinesInLabel && positionY >= 0)
                {
                    var lineTextADJ = rawLine.Text.Length > MaxCharactersInLine
                        ? rawLine.Text.Substring(0, MaxCharactersInLine)
                        : rawLine.Text;
                    // Centres the character height inside the line. For example, a lower edge of
                    // 100 with line height 40 and char height 30 gives 105.
                    int linePositionY = (int)(positionY + (rawLine.LineHeight - _format.CharHeight) / 2);
                    print.AppendFormatData(BuildFormat(lineTextADJ, rawLine.Style, linePositionY));
                    print.AppendEmbossingData(lineTextADJ);
                }
                lineCount++;
            }

            return print;
        }

        private string BuildFormat(string printLine, EmbosLineStyle style, int positionY)
        {
            // Centre and right offsets come from the unused character slots times CharWidth. For
            // example, 22 - 12 = 10 slots of 25 gives 125 when right aligned.
            int calculatedLineOffset = 0;
            if ("center".Equals(style.HorizontalAlign))
                calculatedLineOffset = (int) (((MaxCharactersInLine - printLine.Length)*_format.CharWidth)/2);
            else if ("right".Equals(style.HorizontalAlign))
                calculatedLineOffset = (int) ((MaxCharactersInLine - printLine.Length)*_format.CharWidth);

            // Builds a fixed-width command: font, two-digit spacing, four-digit Y and four-digit
            // X. For example, font 1, spacing 10, Y 120 plus offset 50 and X 127 give
            // "11001700127".
            return string.Format("{0}{1}{2}{3}",
                _format.Font,
                _format.Spacing.ToString().PadLeft(2, '0'),
                //Embos Y coordinate: starting point for every font is from top level. So we should change it's direction for convinience.
                (positionY + _format.BottomOffset).ToString().PadLeft(4, '0'),
                (calculatedLineOffset + _format.LeftOffset).ToString().PadLeft(4, '0'));
        }

        private List<string> SplitAndWrapTextIntoLines(string text, EmbosLineStyle style)
        {
            List<string> lines = new List<string>();

            // Carriage returns were already removed by the filter, so only "\n" separates source
            // lines.
            var splitedLines = text.Split(new[] { "\n" }, System.StringSplitOptions.None);
            foreach (var srcLine in splitedLines)
            {
                if (srcLine.Length > MaxCharactersInLine)
                    lines.AddRange(WrapText(srcLine, MaxCharactersInLine, style.WordWrap));
                else
                    lines.Add(srcLine.TrimEnd());
            }

            return lines;
        }

        private string TrunkNotSupportedCharacters(string text)
        {
            return UnsupportedEmbosSymbols.Replace(text, "");
        }

        IEnumerable<string> WrapText(string text, int maxCharactersInLine, string wordWrap)
        {
            List<string> lines = new List<string>();

            if ("word".Equals(wordWrap))
            {
                char[] blockStarters = { ' ', '\t' };
                int lineStart = 0;
                int lineEnd = lineStart;
                int blockPosition;
                // Scans the spaces and tabs. lineEnd moves just past the last separator that still
                // keeps the line shorter than the maximum.
                while ((blockPosition = text.IndexOfAny(blockStarters, lineEnd)) != -1)
                {
                    if (blockPosition - lineStart < maxCharactersInLine)
                    {
                        lineEnd = blockPosition + 1;
                        continue;
                    }
                    // When a break already exists, the line is emitted up to just before that
                    // separator and the scan resumes after it.
                    if (lineEnd != lineStart)
                    {
                        lines.Add(text.Substring(lineStart, (lineEnd - 1) - lineStart));
                        lineStart = lineEnd;
                        lineEnd = lineStart;
                        continue;
                    }

                    // A first word longer than the limit is emitted whole up to its separator.
                    // BuildPrint later truncates it.
                    lines.Add(text.Substring(lineStart, blockPosition - lineStart));
                    lineStart = blockPosition + 1;
                    lineEnd = lineStart;
                }
                // The words after the last separator break like the others.
                if (text.Length - lineStart > maxCharactersInLine && lineEnd != lineStart)
                {
                    lines.Add(text.Substring(lineStart, (lineEnd - 1) - lineStart));
                    lineStart = lineEnd;
                }
                // Whatever remains becomes the last line. For example, "AAA BBB CCC" at 5 wraps to
                // "AAA", "BBB" and "CCC".
                lines.Add(text.Substring(lineStart));
            }
            else if ("char".Equals(wordWrap))
            {
                // Cuts fixed chunks, so "ABCDEFG" at 3 gives "ABC", "DEF" and "G". These lines are
                // not trimmed.
                int lineStart = 0;
                while (lineStart < text.Length)
                {
                    var lineTextADJ = text.Length - lineStart > MaxCharactersInLine
                        ? text.Substring(lineStart, MaxCharactersInLine)
                        : text.Substring(lineStart);
                    lineStart += lineTextADJ.Length;
                    lines.Add(lineTextADJ);
                }
            }
            else
            {
                lines.Add(text);
            }

            return lines;
        }

        private static readonly Regex UnsupportedEmbosSymbols = new Regex(@"[^A-Z0-9 !@#$%&*()\-+=:""\,./'?\n\t]");
    }
}
