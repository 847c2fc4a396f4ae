/*
 * Lays out label text for the 400-series embosser. All format measures are rescaled into embosser
 * steps of 0.1814 mm, and the font is chosen from the character-width value passed in.
 * AddTextLabel uppercases text, strips characters the device lacks, splits it on newlines and
 * wraps it into RawLines at a fixed line height. BuildPrint then emits a card-size command,
 * followed by one position-and-font command plus the embossing text for each line. Lines run from
 * the top, and only middle and bottom alignment move them down.
 */
namespace BrilaRix.PrintDoc.Embosser
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using BrilaRix.PrintDoc.Embosser.Model;
    using BrilaRix.PrintDoc.Utils;
    using Runtime.Utils;

    /// <summary>
    /// Fixed metrics of one device font. Name is the code written into each line command.
    /// </summary>
    class Pes400Font
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public int CharsPerInch { get; set; }
        public string Name { get; set; }
    }    

    /// <summary>
    /// This builder is specific to 400 machine
    /// </summary>
    public class Embos400PrintBuilder : IEmbossPrintBuilder
    {
        private readonly EmbosFormat _format;
        private double _embosserStep = 0.1814;
        private double _fontCrop = 183.078;

        /// <summary>
        /// Two fixed fonts. GetFont returns FB when MaxCharactersPerInch is 10 or less, and F2
        /// otherwise.
        /// </summary>
        Pes400Font _f2 = new Pes400Font { Width = 11.67, Height = 16.54, CharsPerInch = 12, Name = "F2" };
        Pes400Font _fB = new Pes400Font { Width = 20, Height = 27.56, CharsPerInch = 7, Name = "FB" };

        Pes400Font GetFont()
        {
            if(MaxCharactersPerInch <= 10)
                return _fB;
            return _f2;
        }


        public List<RawLineData> RawLines { get; set; }
        /// <summary>
        /// The constructor sets this to either 7 or 12, and it selects the font every time GetFont
        /// is called.
        /// </summary>
        public int MaxCharactersPerInch { get; set; }
        
        /// <summary>
        /// Format width in steps divided by the unscaled font width, rounded to the nearest integer
        /// (ties to even). For example, 50.8 mm is about 280.04 steps, and 280.04 / 11.67 ≈ 24
        /// characters with F2.
        /// </summary>
        public int MaxCharactersPerLine
        {
          get 
            {
              
                return System.Convert.ToInt32(_format.Width / GetFont().Width);
            }
           
        }        
        public Embos400PrintBuilder(EmbosFormat format)
        {
            _format = format;
            RawLines = new List<RawLineData>();
            // A character-width value that truncates to 13 gives 7 per inch and so FB. Any other
            // value gives 12 and so F2.
            MaxCharactersPerInch = (int)_format.CharWidth == 13 ? 7 : 12;
            // Replaces the incoming size with the chosen font's metrics before scaling, so the
            // CharWidth that arrived is used only as a selector.
            _format.CharWidth = GetFont().Width;
            _format.CharHeight = GetFont().Height;

            // Must run after the font metrics are copied, because ScaleFormat divides every
            // measure, character sizes included, by the step.
            ScaleFormat(_format);
        }

        //After scaling every value is in embosser steps of 0.1814 mm
        private void ScaleFormat(EmbosFormat format)
        {
            format.BottomOffset = (format.BottomOffset) / _embosserStep;
            format.Height = (format.Height) / _embosserStep;
            format.Width = (format.Width ) / _embosserStep;
            format.LeftOffset = (format.LeftOffset ) / _embosserStep;           
            format.TopOffset = (format.TopOffset) / _embosserStep;
            format.RightOffset = (format.RightOffset) / _embosserStep;
            format.CharWidth = (format.CharWidth ) / _embosserStep;
            format.CharHeight = (format.CharHeight ) / _embosserStep;
            format.LineHeight = (format.LineHeight ) / _embosserStep;
        }

        public void AddTextLabel(string text, EmbosLineStyle style)
        {
            // Uppercasing comes first so lowercase letters survive the filter. The filter also
            // drops "\r", which leaves CRLF input splitting on "\n" alone.
            string processedText = TrunkNotSupportedCharacters(text.ToUpper());
            var lines = SplitAndWrapTextIntoLines(processedText, style);
            // Each line stores the line height rounded to whole steps. For example, 5.1 / 0.1814 ≈
            // 28.11 gives 28.
            foreach (var line in lines)
                RawLines.Add(new RawLineData(line, style, (int)System.Math.Round(_format.LineHeight)));           
        }

        public EmbosPrint BuildPrint(EmbosLabelStyle labelStyle)
        {
            // The print starts with a card-size command, and every line then adds one position
            // command and its text.
            EmbosPrint print = new EmbosPrint(null) { AckPrefix = "SELECT" };
            print.AppendFormatData(BuildCardSizeFormat());

            // Text height is compared against the whole card length, margins included. The
            // alignment offset, however, uses only the usable Height.
            double labelLength = _format.Height + _format.BottomOffset + _format.TopOffset;
            double calculatedTextHeight = RawLines.Sum(rawLine => rawLine.LineHeight);

            // The first baseline sits one unscaled font height below the top offset. "top", like
            // any unknown value, keeps this start.
            double positionY = _format.TopOffset + GetFont().Height;
            if (calculatedTextHeight < labelLength)
            {
                if ("middle".Equals(labelStyle.VerticalAlign))
                    positionY += (_format.Height - calculatedTextHeight) / 2;
                else if ("bottom".Equals(labelStyle.VerticalAlign))
                    positionY += _format.Height - calculatedTextHeight;
            }

            foreach (RawLineData rawLine in RawLines)
            {
                // Lines wider than the per-line limit are cut to it here, since "none" wrapping
                // leaves them whole. No line is dropped whatever its position.
                var lineTextADJ = rawLine.Text.Length > MaxCharactersPerLine
                    ? rawLine.Text.Substring(0, MaxCharactersPerLine)
                    : rawLine.Text;

                print.AppendFormatData(BuildFormat(lineTextADJ, rawLine.Style, (int)positionY));
                print.AppendEmbossingData(lineTextADJ);
                positionY += rawLine.LineHeight;
            }

            return print;
        }

        private string BuildCardSizeFormat()
        {
            // Full card size in steps, margins included, with each value truncated to an integer
            // in "Y…X…" form.
            double positionX = _format.RightOffset + _format.LeftOffset + _format.Width;
            double positionY = _format.TopOffset + _format.BottomOffset + _format.Height;
            return string.Format("Y{0}X{1}", (int)positionY, (int)positionX);
        }

        private string BuildFormat(string printLine, EmbosLineStyle style, int positionY)
        {
            double positionX = _format.LeftOffset;
            // Line width uses the unscaled font width, matching MaxCharactersPerLine. Center and
            // right shift X within the usable width from the left offset.
            double calculatedLineWidth = printLine.Length * GetFont().Width;
            if ("center".Equals(style.HorizontalAlign))
                positionX += (_format.Width - calculatedLineWidth) / 2;
            else if ("right".Equals(style.HorizontalAlign))
                positionX += _format.Width - calculatedLineWidth;

            return string.Format("Y{0}X{1}{2}", positionY, (int)positionX, GetFont().Name);
        }

        private IEnumerable<string> SplitAndWrapTextIntoLines(string text, EmbosLineStyle style)
        {
            List<string> lines = new List<string>();

            // Lines that fit are trimmed at the end only. Lines that are too long go to WrapText
            // untrimmed.
            var splitedLines = text.Split(new[] { "\n" }, System.StringSplitOptions.None);
            foreach (var srcLine in splitedLines)
            {
                if (srcLine.Length > MaxCharactersPerLine)
                    lines.AddRange(WrapText(srcLine, style.WordWrap));
                else
                    lines.Add(srcLine.TrimEnd());
            }

            return lines;
        }

        private static string TrunkNotSupportedCharacters(string text)
        {
            var s = UnsupportedEmbosSymbols.Replace(text, "");
            return s;
        }

        
        IEnumerable<string> WrapText(string text, string wordWrap)
        {
            List<string> lines = new List<string>();
            int chunkSize = MaxCharactersPerLine;
            
            // "word" uses TextUtils.WordWrap, and "char" cuts fixed chunks. Any other value, null
            // included, keeps the line whole.
            if ("word".Equals(wordWrap))
            {
              
                lines.AddRange(TextUtils.WordWrap(text, chunkSize));
            }
            else if ("char".Equals(wordWrap))
            {
                // Ceiling division. For example, 30 characters at 24 per line gives (30 + 23) / 24
                // = 2 lines.
                int embosserLinesCount = (text.Length + chunkSize - 1) / chunkSize;

                lines.AddRange(Enumerable.Range(0, embosserLinesCount)
                    .Select(i => text.SmartSubstring(i * chunkSize, chunkSize)));
            }
            else
            {
                lines.Add(text);
            }

            return lines;
        }

        /// <summary>
        /// Matches any character outside A–Z, digits, space, the listed punctuation, newline and
        /// tab, and every match is removed.
        /// </summary>
        private static readonly Regex UnsupportedEmbosSymbols = new Regex(@"[^A-Z0-9 !@#$%&*()\-+=:""\,./'?\n\t]");
    }
}
