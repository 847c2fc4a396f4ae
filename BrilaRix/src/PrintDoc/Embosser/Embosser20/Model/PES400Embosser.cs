/*
 * Models text and label geometry for a PES400 embosser. PES400Paragraph turns a label paragraph's
 * non-empty text parts and series placeholders into an EmbosserString, a list of characters each
 * paired with an embosser font chosen from the part's font size. EmbosserString can split itself
 * into runs of one font, or into lines no wider than a given width, breaking by character or by
 * word. Pes400Font reads font metrics from a JSON file on every lookup and falls back to two
 * built-in fonts. EmbosserLabel checks that its four corner points form an axis-aligned rectangle.
 */
using BrilaRix.PrintDoc.Embosser.Embosser20.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model;
using System.IO.Ports;
using System.IO;
using Newtonsoft.Json;
using DevExpress.Xpf.CodeView;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Model
{
    class PES400Paragraph
    {
        private readonly Paragraph _paragraph;
        private readonly Document _document;

        public PES400Paragraph(Paragraph paragraph, Document document)
        {
            Text = new EmbosserString();
            // Alignment defaults to "center" and wrapping to "char"; EmbosserString.Wrap treats
            // every mode except "word" as per-character wrapping.
            Align = paragraph.Style.TextAlign ?? "center";
            Wrap = paragraph.Style.WordWrap ?? "char";

            _paragraph = paragraph;
            _document = document;

            // Parts whose IsEmpty is true are skipped, and content of any type other than TextPart
            // or SeriesHolder adds nothing.
            foreach (var item in paragraph.Content.Where(x => !x.IsEmpty()))
            {
                if (item is TextPart)
                {
                    PaseTextPart((TextPart)item);
                }
                if (item is SeriesHolder)
                {
                    ParseSeriesHolder((SeriesHolder)item);
                }
            }
        }

        /// <summary>
        /// As in the paragraph constructor, a missing word-wrap value falls back to per-character
        /// wrapping.
        /// </summary>
        public PES400Paragraph(TextPart paragraph)
        {
            Text = new EmbosserString();
            Align = paragraph.Style.TextAlign ?? "center";
            PaseTextPart(paragraph);
            Wrap = paragraph.Style.WordWrap ?? "char";
        }

        private void ParseSeriesHolder(SeriesHolder item)
        {
            // Placeholders default to size 13. A font size on the series whose Uid matches takes
            // precedence, and the paragraph's own size is used only when that series is missing or
            // has no size. Without a document, 13 is kept.
            int fontSize = 13;
            if (_document != null)
            {
                var series = _document.Series.FirstOrDefault(x => x.Uid == item.SeriesUid);
                if (series != null && series.Style.FontSize.HasValue)
                {
                    fontSize = (int)Math.Round(series.Style.FontSize.Value);
                }
                else if (_paragraph.Style != null)
                {
                    if (_paragraph.Style.FontSize.HasValue)
                    {
                        fontSize = (int)Math.Round(_paragraph.Style.FontSize.Value);
                    }
                }
            }

            IEmbosserFont font = Pes400Font.Get(fontSize);
            Text.Append(item.TextValue, font);
        }

        private void PaseTextPart(TextPart item)
        {
            // FontSize.Value throws when the text part has no font size. Sizes are rounded, so 9.4
            // selects F2 while 9.6 rounds to 10 and gets FB.
            IEmbosserFont font = Pes400Font.Get((int)Math.Round(item.Style.FontSize.Value));
            Text.Append(item.Text, font);
        }

        public EmbosserString Text { get; private set; }
        public string VAlign { get; set; }
        public string Align { get; set; }
        public string Wrap { get; set; }
    }

    class EmbosserString
    {
        public EmbosserString()
        {
            String = new List<EmbosserChar>();
        }

        public IList<EmbosserChar> String { get; set; }
        public int Length { get { return String.Count; } }

        /// <summary>
        /// The width is the character widths summed and rounded up: three FB characters at 20 give
        /// 60, and a sum of 14.5 counts as 15.
        /// </summary>
        public int Width { get { return (int)Math.Ceiling(String.Sum(x => x.Font.CharWidth)); } }

        public int WordNumber { get; private set; }

        public void Append(string text, IEmbosserFont font)
        {
            String.AddRange(text.ToCharArray().Select(x => new EmbosserChar { Char = x, Font = font }));
        }

        /// <summary>
        /// Splits the string into consecutive runs that share a font ProtocolName, so FB FB F2 FB
        /// gives three parts. It needs at least one character, since the first character's font
        /// starts the first run; as an iterator, it fails only when enumerated.
        /// </summary>
        public IEnumerable<EmbosserString> Parts()
        {
            var font = String.FirstOrDefault().Font.ProtocolName;
            var part = new EmbosserString();
            foreach (var item in String)
            {
                if (item.Font.ProtocolName.Equals(font))
                {
                    part.String.Add(item);
                }
                else
                {
                    yield return part;
                    font = item.Font.ProtocolName;
                    part = new EmbosserString();
                    part.String.Add(item);
                }
            }
            if (part.Length > 0)
                yield return part;
        }

        public IEnumerable<EmbosserString> Wrap(string wrapMode, int width)
        {
            // Only the exact string "word" selects word wrapping. A null mode throws on Equals.
            if (wrapMode.Equals("word"))
                return WrapWord(width);
            else
                return WrapChar(width);
        }
        /// <summary>
        /// A character that would push the line past the width starts a new line, and a space at
        /// that point is dropped so the new line does not begin with a blank. With width 60 and FB
        /// (20), "ABC DE" gives "ABC" and "DE".
        /// </summary>
        public IEnumerable<EmbosserString> WrapChar(int width)
        {
            var part = new EmbosserString();
            bool forceShift = false;
            foreach (var item in String)
            {
                if (part.Width + item.Font.CharWidth > width)
                {
                    yield return part;
                    part = new EmbosserString();
                    forceShift = (item.Char == ' ');
                }
                if (!forceShift)
                    part.String.Add(item);
                forceShift = false;
            }
            if (part.Length > 0)
                yield return part;
        }

        /// <summary>
        /// On overflow, a line that contains a space is cut at its last space. The text before that
        /// space is yielded with the space dropped, and the partial word after it carries over to
        /// the next line. A line with no space is yielded as it is, breaking mid-word. With width
        /// 100 and FB, "AB CDEF" gives "AB" and "CDEF".
        /// </summary>
        public IEnumerable<EmbosserString> WrapWord(int width)
        {
            var part = new EmbosserString();
            foreach (var item in String)
            {
                if (part.Width + item.Font.CharWidth > width)
                {
                    if (part.String.Any(x => x.Char == ' '))
                    {

                        var rev = part.String.Reverse().ToList();
                        part.String.Clear();

                        part.String.AddRange(rev.Skip(rev.IndexOf(x => x.Char == ' ') + 1).Reverse());

                        yield return part;
                        part = new EmbosserString();
                        part.String.AddRange(rev.Take(rev.IndexOf(x => x.Char == ' ')).Reverse());
                    }
                    else
                    {
                        yield return part;
                        part = new EmbosserString();
                    }
                }
                part.String.Add(item);
            }
            if (part.Length > 0)
                yield return part;
        }
    }

    struct EmbosserConfiguration
    {
        public string ComPort { get; set; }
        public bool Collate { get; set; }
        public int NumberOfCopies { get; set; }
        public EmbosserType Type { get; set; }
        public char[] MachineAddress { get; set; }
    }

    class EmbosserLabel
    {
        public EmbosserLabel(Point topLeft, Point bottomLeft, Point topRight, Point bottomRight)
        {
            TopLeft = topLeft;
            BottomLeft = bottomLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            Validate();
        }

        void Validate()
        {
            // Matching coordinates may differ by less than 0.1, so the corners must form an
            // axis-aligned rectangle; otherwise the constructor throws.
            bool isLSideStraight = Math.Abs(TopLeft.X - BottomLeft.X) < 0.1;
            bool isRSideStraight = Math.Abs(TopRight.X - BottomRight.X) < 0.1;
            bool isTopSideStraight = Math.Abs(TopLeft.Y - TopRight.Y) < 0.1;
            bool isBottomSideStraight = Math.Abs(BottomLeft.Y - BottomRight.Y) < 0.1;

            if (!isRSideStraight || !isLSideStraight || !isTopSideStraight || !isBottomSideStraight)
            {
                throw new InvalidOperationException("Invalid label dimensions");
            }
        }

        public Point TopLeft { get; private set; }
        public Point BottomLeft { get; private set; }
        public Point TopRight { get; private set; }
        public Point BottomRight { get; private set; }

        /// <summary>
        /// Width and Height are positive only when TopRight lies to the right of TopLeft and
        /// BottomLeft lies below it, with y increasing downward.
        /// </summary>
        public double Width { get { return TopRight.X - TopLeft.X; } }
        public double Height { get { return BottomLeft.Y - TopLeft.Y; } }
    }

    class EmbosserPage
    {
        public EmbosserPage()
        {
            Format = new List<char>();
            Text = new List<char>();
        }

        public List<char> Format { get; set; }
        public List<char> Text { get; set; }
    }

    class Pes400Font : IEmbosserFont
    {
        /// <summary>
        /// The path is relative, so the file is looked up in the process's current working
        /// directory.
        /// </summary>
        private const string Pes400FontsFile = "pes400fonts.json";
        private static readonly ILog log = LogManager.GetLogger("Embosser");
        /// <summary>
        /// Returns the deserialized list when the file exists and parses; otherwise returns an
        /// empty list. A parse failure is logged at debug level only.
        /// </summary>
        private static List<Pes400Font> LoadFonts()
        {
            List<Pes400Font> fonts = new List<Pes400Font>();

            if (File.Exists(Pes400FontsFile))
            {
                using (StreamReader reader = new StreamReader(File.OpenRead(Pes400FontsFile)))
                {
                    try
                    {
                        log.Debug("Trying to load pes400 fonts...");
                        return JsonConvert.DeserializeObject<List<Pes400Font>>(reader.ReadToEnd());
                    }
                    catch (Exception e)
                    {
                        log.Debug("Exception prevents pes400 fonts loading.", e);
                        log.Debug("Cannot load pes400 fonts. Defaul fonts will be used.");
                    }
                }
            }

            return fonts;
        }

        /// <summary>
        /// Built-in metrics in the order name, character height, character width, line height and
        /// characters per inch. They are used when the file has no font with that name.
        /// </summary>
        static readonly Pes400Font _f2 = new Pes400Font("F2", 17, 14, 27, 10);
        static readonly Pes400Font _fb = new Pes400Font("FB", 28, 20, 28, 7);

        /// <summary>
        /// The file is read and parsed on every call, which means once per text part and
        /// placeholder. Size 9 selects F2 and every other size selects FB; a font in the file with
        /// the same ProtocolName replaces the built-in one.
        /// </summary>
        public static IEmbosserFont Get(int size)
        {
            var fonts = LoadFonts();

            switch (size)
            {
                case 9:
                    return fonts.FirstOrDefault(f => f.ProtocolName.Equals(_f2.ProtocolName)) ?? _f2;
                case 13:
                    return fonts.FirstOrDefault(f => f.ProtocolName.Equals(_fb.ProtocolName)) ?? _fb;
                default:
                    return fonts.FirstOrDefault(f => f.ProtocolName.Equals(_fb.ProtocolName)) ?? _fb;
            }
        }

        /// <summary>
        /// This parameterless constructor lets Json.NET create instances and fill the private
        /// setters marked JsonProperty.
        /// </summary>
        [JsonConstructor]
        private Pes400Font()
        {
        }

        private Pes400Font(string protocolName, double charHeight, double charWidth, double lineHeight, int charsPerInch)
        {
            ProtocolName = protocolName;
            CharHeight = charHeight;
            CharWidth = charWidth;
            LineHeight = lineHeight;
            CharsPerInch = charsPerInch;
        }

        [JsonProperty]
        public string ProtocolName { get; private set; }
        [JsonProperty]
        public double CharHeight { get; private set; }
        [JsonProperty]
        public double CharWidth { get; private set; }
        [JsonProperty]
        public double LineHeight { get; private set; }
        [JsonProperty]
        public int CharsPerInch { get; private set; }
    }
}
