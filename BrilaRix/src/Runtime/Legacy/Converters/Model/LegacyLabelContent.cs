/*
 * Parses a legacy label content string into a list of LabelContentItem nodes by reading tokens
 * from the front until nothing is left or the rest is exactly "[eot]". The tokens are "[ret]", a
 * series "[id]body[id]" whose body is parsed recursively, "(gN,F)" for an image, "(f)" for a flag,
 * "(bN,F)" for a barcode, and "{cF}" for one character c in font F. Characters in the same font
 * that follow each other are merged into one TextContentItem. Any other leading text throws
 * LegacyFileProcessorException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrilaRix.Runtime.Legacy.Converters.Model
{
    public class LegacyLabelContent
    {
        public List<LabelContentItem> Items { get; set; }

        public LegacyLabelContent(string content)
        {
            Items = new List<LabelContentItem>();

            ProcessContentString(Items, content);
        }

        protected static void ProcessContentString(List<LabelContentItem> items, string content)
        {
            // so can remove pieces
            var s = new StringBuilder(content);

            while (s.Length > 0)
            {
                string p = s.ToString();

                // Equals rather than StartsWith, so this ends parsing only when "[eot]" is the
                // whole remainder.
                if (p.Equals("[eot]"))
                {
                    items.Add(new EotContentItem());
                    return;
                }

                if (p.StartsWith("[ret]"))
                {
                    items.Add(new RetContentItem());
                    s.Remove(0, "[ret]".Length);
                }
                else if (p.StartsWith("["))
                {
                    var series = new SeriesContentItem();

                    // The series id is the text between '[' and the first ']'.
                    int serieId = int.Parse(p.Substring(1, p.IndexOf(']') - 1));

                    series.SeriesId = serieId;
                    series.InnerItems = new List<LabelContentItem>();

                    // The body runs from the first ']' to the next '['. For example, "[3]{a5}[3]"
                    // has ']' at 2 and the next '[' at 7, so the body is "{a5}" (length 4). The
                    // body therefore cannot contain a '['.
                    var serieContent = p.Substring(p.IndexOf(']') + 1, p.IndexOf('[', 1) - p.IndexOf(']') - 1);

                    ProcessContentString(series.InnerItems, serieContent);

                    items.Add(series);
                    // This removes four bracket characters, the body and the id digits twice. For
                    // "[3]{a5}[3]" that is 4+4+2=10, the whole token, which assumes the closing
                    // tag repeats the same id.
                    s.Remove(0, 4 + serieContent.Length + serieId.ToString().Length * 2);
                }
                else if (p.StartsWith("(g"))
                {
                    // For example, "(g12,4)" gives ImageId 12 and FontId 4, read around the first
                    // ',' and ')'.
                    var graphicContentItem = new ImageContentItem
                    {
                        ImageId = int.Parse(p.Substring(2, p.IndexOf(',') - 2)),
                        FontId = int.Parse(p.Substring(p.IndexOf(',') + 1, p.IndexOf(')') - p.IndexOf(',') - 1))
                    };
                    items.Add(graphicContentItem);
                    s.Remove(0, p.IndexOf(')') + 1);
                }
                else if (p.StartsWith("(f)"))
                {
                    items.Add(new FlagContentItem());
                    s.Remove(0, 3);
                }
                else if (p.StartsWith("(b"))
                {
                    var barcodeContentItem = new BarcodeContentItem
                    {
                        BarcodeId = int.Parse(p.Substring(2, p.IndexOf(',') - 2)),
                        FontId = int.Parse(p.Substring(p.IndexOf(',') + 1, p.IndexOf(')') - p.IndexOf(',') - 1))
                    };
                    items.Add(barcodeContentItem);
                    s.Remove(0, p.IndexOf(')') + 1);
                }
                else if (p.StartsWith("{"))
                {
                    // The character right after '{' is the text itself. A plain space becomes
                    // U+00A0, the non-breaking space.
                    string ch = p[1].ToString();

                    if (ch.Equals(" "))
                    {
                        ch = Convert.ToChar(160).ToString();
                    }

                    // The search for '}' starts at index 2, so the character itself may be '}'.
                    // For example, "{x7}" gives ch "x" and fontId 7.
                    int fontId = int.Parse(p.Substring(2, p.IndexOf('}', 2) - 2));

                    var last = items.LastOrDefault();

                    // Appends to the previous run when it is text in the same font, so "{a5}{b5}"
                    // becomes one item "ab".
                    if (last is TextContentItem && (last as TextContentItem).FontId.Equals(fontId))
                    {
                        (last as TextContentItem).Text += ch;
                    }
                    else
                    {
                        var textContentItem = new TextContentItem { Text = ch, FontId = fontId };
                        items.Add(textContentItem);
                    }

                    s.Remove(0, p.IndexOf('}', 2) + 1);
                }
                else
                {
                    throw new LegacyFileProcessorException("Cannot parse content :" + p);
                }
            }
        }
    }
}
