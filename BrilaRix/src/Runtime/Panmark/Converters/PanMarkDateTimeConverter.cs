/*
 * Converts legacy date and time items into content items by translating their stored format string
 * into a .NET custom date format and parsing the stored output text with it. TryCreateDateTimeItem
 * rejects formats holding tokens with no .NET equivalent, converts the rest token by token, probes
 * the result by formatting the current time, then parses the output. Any failure yields null, and
 * ConvertDateTimeItem falls back to a plain text box holding the raw output. Both paths then get
 * the same position, angle, colour, alignment and font fills, in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Panmark.Model;

namespace BrilaRix.Runtime.Panmark.Converters {
    public class PanMarkDateTimeConverter : PanMarkBaseConverter {
        private static readonly object SyncRoot = new object();
        private static readonly List<string> _unsupportedFormatOptions = new List<string>{"$DAYOFWEEK1", "%#j", "%j", "%#U", "%U", "$YEAR1"};

        /// <summary>
        /// The field is volatile so a thread checking outside the lock sees a fully built instance
        /// once the reference is set.
        /// </summary>
        private static volatile PanMarkDateTimeConverter _instance;

        private PanMarkDateTimeConverter() {
        }

        public static PanMarkDateTimeConverter Instance {
            get {
                // The outer check skips locking once the instance exists; the inner one stops two
                // threads that both saw null from each creating one.
                if(_instance == null) {
                    lock(SyncRoot) {
                        if(_instance == null) {
                            _instance = new PanMarkDateTimeConverter();
                        }
                    }
                }

                return _instance;
            }
        }

        public ContentItem ConvertDateItem(Model.Items.DateItem item) {
            return ConvertDateTimeItem(item.DateControl, item.DateOutput, item);
        }

        public ContentItem ConvertTimeItem(Model.Items.TimeItem item) {
            return ConvertDateTimeItem(item.TimeControl, item.TimeOutput, item);
        }

        protected ContentItem ConvertDateTimeItem(string format, string output, GenericItem item) {
            FloatingTextItem textItem = TryCreateDateTimeItem(format, output);
            if(textItem == null) {
                // failed to parse according to pmfk format - fallback to simple textbox 
                textItem = new TextboxItem {
                    Inline = false,
                    Style = new Style(),
                    Uid = System.Guid.NewGuid().ToString(),
                    Content = new List<Paragraph> {
                        new Paragraph {
                            Content = new List<ContentItem> {
                                new TextPart {
                                    Text = output,
                                    Uid = System.Guid.NewGuid().ToString(),
                                    Style = new Style()
                                }
                            },
                            Uid = System.Guid.NewGuid().ToString(),
                            Style = new Style()
                        }
                    }
                };
            }

            // Both the parsed item and the fallback hold exactly one paragraph with one text part,
            // so these first elements exist.
            Paragraph paragraph = textItem.Content.ElementAt(0);
            ContentItem textPart = paragraph.Content.ElementAt(0);

            FillIdProperties(item, textItem);
            // The position fill resets Angle to 0, the font orientation then sets the real angle,
            // and only then can the 90/270 swap use it.
            PanMarkConvertHelper.FillPositionAndDimensions(item, textItem);
            PanMarkConvertHelper.FillAngleFromFontOrientation(item, textItem);
            PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(textItem);
            // The background goes on both the outer item and the text part; vertical alignment
            // sits on the item, text alignment on the paragraph.
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, textItem.Style);
            PanMarkConvertHelper.FillStyleWithVerticalPosition(textItem, item.Justify);
            PanMarkConvertHelper.FillStyleWithTextAlign(paragraph, item.Justify);
            PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, textPart.Style);
            PanMarkConvertHelper.FillStyleWithForeGroudColor(item.ForgroundColor, textPart.Style);
            PanMarkConvertHelper.FillStyleWithFontProperties(textPart.Style, item.Font);

            return textItem;
        }

        protected FloatingTextItem TryCreateDateTimeItem(string format, string output) {
            //check if its supported, if it aint supported, dont try to convert
            if(ContainsUnsupportedFormatOptions(format)) {
                return null;
            }

            string convertedFormat;
            try {
                convertedFormat = ConvertDateTimeFormat(format);
            }
            catch(PanMarkFileProcessingException) {
                return null;
            }

            // A format that .NET rejects throws here, so the item falls back to plain text.
            DateTime result = DateTime.Now;
            try {
                result.ToString(convertedFormat, CultureInfo.InvariantCulture);
            }
            catch(Exception) {
                return null;
            }

            // The output must match the converted format exactly under the invariant culture: for
            // %H:%M, which becomes HH\:mm, the text 09:30 parses but 9:30 does not and leads to
            // the fallback.
            bool success = DateTime.TryParseExact(output, convertedFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            if(!success) {
                return null;
            }

            BrilaRix.Model.LabelNs.DateItem item = new BrilaRix.Model.LabelNs.DateItem {
                Format = convertedFormat,
                FormatedString = result.ToString(convertedFormat, CultureInfo.InvariantCulture),
                Date = result,
                Dynamic = false,
                Inline = false,
                Style = new Style(),
                Uid = System.Guid.NewGuid().ToString(),
                Content = new List<Paragraph> {
                    new Paragraph {
                        Content = new List<ContentItem> {
                            new TextPart {
                                Text = result.ToString(convertedFormat, CultureInfo.InvariantCulture),
                                Uid = System.Guid.NewGuid().ToString(),
                                Style = new Style()
                            }
                        },
                        Uid = System.Guid.NewGuid().ToString(),
                        Style = new Style()
                    }
                }
            };
            return item;
        }

        /// <summary>
        /// This is a plain substring test, so a token counts wherever it sits in the format.
        /// </summary>
        private bool ContainsUnsupportedFormatOptions(string format) {
            foreach(var item in _unsupportedFormatOptions) {
                if(format.Contains(item)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each separator maps to a backslash-escaped character so .NET reads it as a literal. A
        /// null value marks a known token that emits nothing. No key is a prefix of another, so at
        /// most one key matches at any position and entry order cannot change the result.
        /// </summary>
        protected static readonly Dictionary<string, string> _oldToNewFormatMapping = new Dictionary<string, string> {
            {":", @"\:"},
            {",", @"\,"},
            {"-", @"\-"},
            {".", @"\." },
            {" ", @"\ " },
            //time ones - hh/h mm/m ss/s tt (nothing for global 24h clock)
            {"%#I", "h"},
            {"%I", "hh"},
            {"%p", "tt"},
            {"%#H", "H"},
            {"%H", "HH"},
            {"%#M", "m"},
            {"%M", "mm"},
            {"%#S", "s"},
            {"%S", "ss"},
            // date ones - dddd ddd dd/d MMMM/MMM/MM/M yyyy/yyy/yy/y
            {"$DAYOFWEEK1", null},
            {"%a", "ddd"},
            {"%A", "dddd"},
            {"%#d", "d"},
            {"%d", "dd"},
            {"%#j", null},
            {"%j", null},
            {"%#U", null},
            {"%U", null},
            {"%#m", "M"},
            {"%m", "MM"},
            {"%b", "MMM"},
            {"%B", "MMMM"},
            {"$YEAR1", null},
            {"%y", "yy"},
            {"%Y", "yyyy"}
        };

        /// <summary>
        /// For example, %d.%m.%Y becomes dd\.MM\.yyyy. A one-character result gets a % prefix
        /// because .NET reads a lone character as a standard format: %#d yields d, which as %d
        /// means day of month rather than the short date pattern.
        /// </summary>
        protected string ConvertDateTimeFormat(string format) {
            StringBuilder builder = new StringBuilder();
            ParseNextToken(format, builder);
            string result = builder.ToString();
            if(result.Length == 1) {
                result = "%" + result;
            }

            return result;
        }

        /// <summary>
        /// Each call consumes one matched key from the front and recurses on the rest, stopping at
        /// the empty string. Text starting with no known key, such as a slash, throws, and
        /// TryCreateDateTimeItem turns that into the fallback.
        /// </summary>
        protected void ParseNextToken(string format, StringBuilder builder) {
            if(format.Length == 0) {
                return;
            }

            KeyValuePair<string, string> mappedFormat = new KeyValuePair<string, string>(null, null);

            foreach(KeyValuePair<string, string> pair in _oldToNewFormatMapping) {
                if(format.StartsWith(pair.Key)) {
                    mappedFormat = pair;
                    break;
                }
            }

            if(mappedFormat.Key == null) {
                throw new PanMarkFileProcessingException("Cannot parse format string:" + format);
            }

            // Every null-valued key is also in the unsupported list, so these are screened out
            // before this point.
            if(mappedFormat.Value != null) {
                builder.Append(mappedFormat.Value);
            }
            ParseNextToken(format.Substring(mappedFormat.Key.Length), builder);
        }
    }
}
