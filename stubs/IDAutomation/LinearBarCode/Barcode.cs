// Stand-in for the IDAutomation linear barcode control, IDAutomation.Windows.Forms.LinearBarCode.Barcode
// (this is not the real library): only the members 004's LinearBarcodeGenerator calls. It is not a
// WinForms control here, only the object that makes the picture. The bars are encoded by ZXing.Net;
// this class adds the optional check characters, the margins and the captions, and draws
// BMPPicture at the chosen resolution with each module XDimensionCM wide.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using ZXing;
using ZXing.Common;

namespace IDAutomation.Windows.Forms.LinearBarCode
{
    public class Barcode
    {
        private const string Code39Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
        private const string CodabarValues = "0123456789-$:/.+ABCD";
        private const string CodabarStartStop = "ABCDTN*E";

        /// <summary>
        /// The argument is accepted and not used: 004 always passes true and nothing it does
        /// depends on it.
        /// </summary>
        public Barcode(bool unused)
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
            CaptionTopColor = Color.Black;
            CaptionBottomColor = Color.Black;
            CaptionTopAlignment = StringAlignment.Center;
            CaptionBottomAlignment = StringAlignment.Center;
            CaptionAbove = string.Empty;
            CaptionBelow = string.Empty;
            DataToEncode = string.Empty;
            SymbologyID = Symbologies.CODE128;
            Resolution = Resolutions.CustomDPI;
            ResolutionCustomDPI = 96f;
            XDimensionCM = 0.03f;
            BarHeightCM = 1f;
            TopMarginCM = 0.2f;
            LeftMarginCM = 0.2f;
            ShowText = true;
            CheckCharacter = false;
            CODABARStartChar = "A";
            CODABARStopChar = "B";
            UPCESystem = "0";
        }

        public Symbologies SymbologyID { get; set; }

        /// <summary>The data the bars encode.</summary>
        public string DataToEncode { get; set; }

        /// <summary>
        /// Adds the symbology's optional check character (Code 39 modulo 43, Codabar modulo 16,
        /// Interleaved 2 of 5 and MSI modulo 10). The check characters that a symbology always
        /// has (Code 93, Code 128, EAN/UPC) are added whatever this says.
        /// </summary>
        public bool CheckCharacter { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public Resolutions Resolution { get; set; }

        /// <summary>Dots per inch of BMPPicture when Resolution is CustomDPI.</summary>
        public float ResolutionCustomDPI { get; set; }

        /// <summary>Width of the narrowest bar, in centimetres (rounded to whole pixels, at least one).</summary>
        public float XDimensionCM { get; set; }

        /// <summary>Height of the bars, in centimetres.</summary>
        public float BarHeightCM { get; set; }

        /// <summary>Empty space above and below the symbol and its captions, in centimetres.</summary>
        public float TopMarginCM { get; set; }

        /// <summary>Empty space left and right of the symbol, in centimetres.</summary>
        public float LeftMarginCM { get; set; }

        /// <summary>Draws the encoded data (as given in DataToEncode) under the bars, in CaptionFontBelow.</summary>
        public bool ShowText { get; set; }

        public string CaptionAbove { get; set; }

        public string CaptionBelow { get; set; }

        public Font CaptionFontAbove { get; set; }

        public Font CaptionFontBelow { get; set; }

        public Color CaptionTopColor { get; set; }

        public Color CaptionBottomColor { get; set; }

        public StringAlignment CaptionTopAlignment { get; set; }

        public StringAlignment CaptionBottomAlignment { get; set; }

        /// <summary>Codabar start character (A, B, C or D), used when the data carries none.</summary>
        public string CODABARStartChar { get; set; }

        /// <summary>Codabar stop character (A, B, C or D), used when the data carries none.</summary>
        public string CODABARStopChar { get; set; }

        /// <summary>UPC-E number system ("0" or "1"), put in front of six-digit data.</summary>
        public string UPCESystem { get; set; }

        /// <summary>
        /// A new picture of the symbol with its captions. Throws ArgumentException (or ZXing's
        /// exception) when the data cannot be encoded in the symbology.
        /// </summary>
        public Bitmap BMPPicture
        {
            get { return Draw(); }
        }

        private float Dpi
        {
            get { return ResolutionCustomDPI > 0 ? ResolutionCustomDPI : 96f; }
        }

        private Bitmap Draw()
        {
            BarcodeFormat format;
            var hints = new Dictionary<EncodeHintType, object>();
            string content = PrepareContent(out format, hints);
            BitMatrix bars = SymbolPainter.Encode(content, format, hints);

            float dpi = Dpi;
            int module = SymbolPainter.ModulePixels(XDimensionCM, dpi);
            int barsWidth = bars.Width * module;
            int barsHeight = Math.Max(1, SymbolPainter.ToPixels(BarHeightCM, dpi));
            int marginLeft = SymbolPainter.ToPixels(LeftMarginCM, dpi);
            int marginTop = SymbolPainter.ToPixels(TopMarginCM, dpi);

            var lines = new List<CaptionLine>();
            if (!string.IsNullOrEmpty(CaptionAbove))
            {
                lines.Add(new CaptionLine(CaptionAbove, CaptionFontAbove, CaptionTopColor, CaptionTopAlignment, true));
            }
            if (ShowText && !string.IsNullOrEmpty(DataToEncode))
            {
                lines.Add(new CaptionLine(DataToEncode, CaptionFontBelow, ForeColor, StringAlignment.Center, false));
            }
            if (!string.IsNullOrEmpty(CaptionBelow))
            {
                lines.Add(new CaptionLine(CaptionBelow, CaptionFontBelow, CaptionBottomColor, CaptionBottomAlignment, false));
            }

            Font defaultFont = null;
            try
            {
                // Measure every caption at the picture's resolution.
                using (var probe = SymbolPainter.NewBitmap(1, 1, dpi, BackColor))
                using (var graphics = Graphics.FromImage(probe))
                {
                    foreach (var line in lines)
                    {
                        if (line.Font == null)
                        {
                            defaultFont = defaultFont ?? new Font(FontFamily.GenericSansSerif, 10f);
                            line.Font = defaultFont;
                        }
                        SizeF size = graphics.MeasureString(line.Text, line.Font);
                        line.Width = (int)Math.Ceiling(size.Width);
                        line.Height = (int)Math.Ceiling(size.Height);
                    }
                }

                int contentWidth = Math.Max(barsWidth, lines.Count == 0 ? 0 : lines.Max(l => l.Width));
                int aboveHeight = lines.Where(l => l.Above).Sum(l => l.Height);
                int belowHeight = lines.Where(l => !l.Above).Sum(l => l.Height);
                int width = 2 * marginLeft + contentWidth;
                int height = 2 * marginTop + aboveHeight + barsHeight + belowHeight;

                var bitmap = SymbolPainter.NewBitmap(width, height, dpi, BackColor);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    int barsLeft = marginLeft + (contentWidth - barsWidth) / 2;
                    int barsTop = marginTop + aboveHeight;
                    SymbolPainter.PaintModules(graphics, bars, barsLeft, barsTop, module, barsHeight, ForeColor);

                    int y = marginTop;
                    foreach (var line in lines.Where(l => l.Above))
                    {
                        DrawCaption(graphics, line, marginLeft, y, contentWidth);
                        y += line.Height;
                    }
                    y = barsTop + barsHeight;
                    foreach (var line in lines.Where(l => !l.Above))
                    {
                        DrawCaption(graphics, line, marginLeft, y, contentWidth);
                        y += line.Height;
                    }
                }
                return bitmap;
            }
            finally
            {
                if (defaultFont != null)
                {
                    defaultFont.Dispose();
                }
            }
        }

        private static void DrawCaption(Graphics graphics, CaptionLine line, int left, int top, int width)
        {
            using (var brush = new SolidBrush(line.Color))
            using (var format = new StringFormat { Alignment = line.Alignment, LineAlignment = StringAlignment.Near })
            {
                graphics.DrawString(line.Text, line.Font, brush, new RectangleF(left, top, width, line.Height), format);
            }
        }

        /// <summary>The text handed to ZXing.Net, with the symbology's optional check character.</summary>
        private string PrepareContent(out BarcodeFormat format, IDictionary<EncodeHintType, object> hints)
        {
            string data = DataToEncode ?? string.Empty;
            switch (SymbologyID)
            {
                case Symbologies.CODE128:
                    format = BarcodeFormat.CODE_128;
                    return data;
                case Symbologies.EAN128UCCITF14:
                    // GS1-128: FNC1 first; "(01)0123..." is written without the brackets.
                    format = BarcodeFormat.CODE_128;
                    hints[EncodeHintType.GS1_FORMAT] = true;
                    return data.Replace("(", string.Empty).Replace(")", string.Empty).Replace(" ", string.Empty);
                case Symbologies.CODE39:
                case Symbologies.CODE39Extended:
                {
                    format = BarcodeFormat.CODE_39;
                    // Plain Code 39 keeps data that is all Code 39 characters as it is; other
                    // characters (and Code 39 Extended always) go through the full ASCII pairs.
                    bool plain = SymbologyID == Symbologies.CODE39 && data.All(c => Code39Alphabet.IndexOf(c) >= 0 && c != '*');
                    string content = plain ? data : ToCode39FullAscii(data);
                    return CheckCharacter ? content + Code39Check(content) : content;
                }
                case Symbologies.CODE93:
                case Symbologies.CODE93Extended:
                    // ZXing.Net writes the full ASCII pairs and the two check characters itself.
                    format = BarcodeFormat.CODE_93;
                    return data;
                case Symbologies.CODABAR:
                    format = BarcodeFormat.CODABAR;
                    return PrepareCodabar(data);
                case Symbologies.ITF:
                {
                    format = BarcodeFormat.ITF;
                    RequireDigits(data, "Interleaved 2 of 5");
                    string content = data;
                    bool withCheck = CheckCharacter;
                    // The digits are drawn in pairs: an odd count (with the check digit) gets a leading zero.
                    if ((content.Length + (withCheck ? 1 : 0)) % 2 == 1)
                    {
                        content = "0" + content;
                    }
                    return withCheck ? content + Mod10Weighted31(content) : content;
                }
                case Symbologies.MSI:
                    format = BarcodeFormat.MSI;
                    RequireDigits(data, "MSI");
                    return CheckCharacter ? data + LuhnMod10(data) : data;
                case Symbologies.EAN8:
                    format = BarcodeFormat.EAN_8;
                    return data;
                case Symbologies.EAN13:
                    format = BarcodeFormat.EAN_13;
                    return data;
                case Symbologies.UPCA:
                    format = BarcodeFormat.UPC_A;
                    return data;
                case Symbologies.UPCE:
                    format = BarcodeFormat.UPC_E;
                    return data.Length == 6 ? (string.IsNullOrEmpty(UPCESystem) ? "0" : UPCESystem) + data : data;
                default:
                    throw new ArgumentException("Symbology " + SymbologyID + " is not supported.");
            }
        }

        private string PrepareCodabar(string data)
        {
            if (data.Length == 0)
            {
                throw new ArgumentException("There is no data to encode (DataToEncode is empty).");
            }
            string upper = data.ToUpperInvariant();
            string body;
            char start;
            char stop;
            if (upper.Length >= 2 && CodabarStartStop.IndexOf(upper[0]) >= 0 && CodabarStartStop.IndexOf(upper[upper.Length - 1]) >= 0)
            {
                // The data carries its own start and stop characters.
                start = upper[0];
                stop = upper[upper.Length - 1];
                body = upper.Substring(1, upper.Length - 2);
            }
            else
            {
                start = FirstCharOr(CODABARStartChar, 'A');
                stop = FirstCharOr(CODABARStopChar, 'B');
                body = upper;
            }
            start = NormaliseCodabarGuard(start);
            stop = NormaliseCodabarGuard(stop);
            foreach (char c in body)
            {
                if (CodabarValues.IndexOf(c) < 0 || c >= 'A')
                {
                    throw new ArgumentException("'" + c + "' cannot be encoded in Codabar.");
                }
            }
            if (CheckCharacter)
            {
                // Modulo 16 over the start, data and stop characters.
                int sum = CodabarValues.IndexOf(start) + CodabarValues.IndexOf(stop) + body.Sum(c => CodabarValues.IndexOf(c));
                body += CodabarValues[(16 - sum % 16) % 16];
            }
            return start + body + stop;
        }

        private static char NormaliseCodabarGuard(char guard)
        {
            // T, N, * and E are the other names of A, B, C and D.
            int index = CodabarStartStop.IndexOf(char.ToUpperInvariant(guard));
            if (index < 0)
            {
                throw new ArgumentException("'" + guard + "' is not a Codabar start or stop character.");
            }
            return "ABCD"[index % 4];
        }

        private static char FirstCharOr(string text, char fallback)
        {
            return string.IsNullOrEmpty(text) ? fallback : text[0];
        }

        private static void RequireDigits(string data, string symbology)
        {
            if (data.Length == 0 || !data.All(c => c >= '0' && c <= '9'))
            {
                throw new ArgumentException(symbology + " encodes digits only: '" + data + "'.");
            }
        }

        /// <summary>Code 39 modulo 43 check character of the (already full ASCII) content.</summary>
        private static char Code39Check(string content)
        {
            int sum = content.Sum(c => Code39Alphabet.IndexOf(c));
            return Code39Alphabet[sum % 43];
        }

        /// <summary>Modulo 10 with weights 3 and 1 from the rightmost digit (Interleaved 2 of 5).</summary>
        private static char Mod10Weighted31(string digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                int digit = digits[digits.Length - 1 - i] - '0';
                sum += i % 2 == 0 ? 3 * digit : digit;
            }
            return (char)('0' + (10 - sum % 10) % 10);
        }

        /// <summary>Modulo 10 (Luhn) check digit: every second digit from the rightmost is doubled.</summary>
        private static char LuhnMod10(string digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                int digit = digits[digits.Length - 1 - i] - '0';
                if (i % 2 == 0)
                {
                    digit *= 2;
                    if (digit > 9)
                    {
                        digit -= 9;
                    }
                }
                sum += digit;
            }
            return (char)('0' + (10 - sum % 10) % 10);
        }

        /// <summary>Code 39 full ASCII: each character as one or two Code 39 characters.</summary>
        private static string ToCode39FullAscii(string data)
        {
            var result = new StringBuilder();
            foreach (char c in data)
            {
                int v = c;
                if (v > 127)
                {
                    throw new ArgumentException("'" + c + "' cannot be encoded in Code 39 Extended.");
                }
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || c == ' ' || c == '-' || c == '.')
                {
                    result.Append(c);
                }
                else if (v == 0)
                {
                    result.Append("%U");
                }
                else if (v <= 26)
                {
                    result.Append('$').Append((char)('A' + v - 1));
                }
                else if (v <= 31)
                {
                    result.Append('%').Append((char)('A' + v - 27));
                }
                else if (v <= 47)
                {
                    result.Append('/').Append((char)('A' + v - 33));
                }
                else if (c == ':')
                {
                    result.Append("/Z");
                }
                else if (v <= 63)
                {
                    result.Append('%').Append((char)('F' + v - 59));
                }
                else if (c == '@')
                {
                    result.Append("%V");
                }
                else if (v <= 95)
                {
                    result.Append('%').Append((char)('K' + v - 91));
                }
                else if (c == '`')
                {
                    result.Append("%W");
                }
                else if (v <= 122)
                {
                    result.Append('+').Append((char)('A' + v - 97));
                }
                else
                {
                    result.Append('%').Append((char)('P' + v - 123));
                }
            }
            return result.ToString();
        }

        private sealed class CaptionLine
        {
            public CaptionLine(string text, Font font, Color color, StringAlignment alignment, bool above)
            {
                Text = text;
                Font = font;
                Color = color;
                Alignment = alignment;
                Above = above;
            }

            public string Text { get; private set; }
            public Font Font { get; set; }
            public Color Color { get; private set; }
            public StringAlignment Alignment { get; private set; }
            public bool Above { get; private set; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}
