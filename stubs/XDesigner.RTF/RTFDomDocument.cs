// Stand-in for the XDesigner.RTF RTFDomDocument (this is not the real library): 004's PanMark
// label reader creates one, calls LoadRTFText with the RTF source of a label's text and keeps
// Elements. LoadRTFText parses the RTF itself: groups, the font and colour tables, character
// formatting (\f \fs \b \i \ul \strike \cf \plain), paragraph alignment (\ql \qc \qr \qj \pard),
// \par \line \tab, \'hh bytes in the document's or font's code page, \u with \uc, and it skips
// the destinations that hold no visible text (\* groups, stylesheet, info, pictures, ...).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace XDesigner.RTF
{
    public class RTFDomDocument : RTFDomElement
    {
        /// <summary>The text of the paragraphs, one line each.</summary>
        public override string InnerText
        {
            get
            {
                var lines = new List<string>();
                foreach (var element in Elements)
                {
                    lines.Add(element.InnerText);
                }
                return string.Join("\r\n", lines.ToArray());
            }
        }

        /// <summary>
        /// Replaces the document's elements with the paragraphs of the RTF text. Throws
        /// ArgumentException when the text is not RTF (it must start with "{\rtf").
        /// </summary>
        public void LoadRTFText(string rtfText)
        {
            Elements.Clear();
            new Parser(this, rtfText).Run();
        }

        private enum Destination
        {
            Text,
            Skip,
            FontTable,
            ColorTable
        }

        private struct CharFormat
        {
            public int Font;
            public int HalfPoints;
            public bool Bold;
            public bool Italic;
            public bool Underline;
            public bool Strikeout;
            public int Color;
        }

        private sealed class State
        {
            public Destination Destination;
            public CharFormat Format;
            public RTFAlignment Alignment;
            public int UnicodeSkip = 1;

            public State Copy()
            {
                return (State)MemberwiseClone();
            }
        }

        private sealed class Parser
        {
            // Destinations whose text is not part of the visible document.
            private static readonly HashSet<string> SkippedDestinations = new HashSet<string>(StringComparer.Ordinal)
            {
                "stylesheet", "info", "pict", "object", "header", "headerl", "headerr", "headerf", "footer",
                "footerl", "footerr", "footerf", "footnote", "listtable", "listoverridetable", "rsidtbl",
                "generator", "xmlnstbl", "themedata", "colorschememapping", "datastore", "latentstyles",
                "fldinst", "bkmkstart", "bkmkend", "nonshppict", "shppict", "filetbl", "revtbl", "falt",
                "listtext", "pntext", "pntxta", "pntxtb", "panose", "mmathPr", "userprops"
            };

            private readonly RTFDomDocument _document;
            private readonly string _rtf;
            private readonly Stack<State> _stack = new Stack<State>();
            private readonly Dictionary<int, string> _fontNames = new Dictionary<int, string>();
            private readonly Dictionary<int, int> _fontCodePages = new Dictionary<int, int>();
            private readonly List<Color> _colors = new List<Color>();
            private readonly List<byte> _pendingBytes = new List<byte>();
            private readonly StringBuilder _tableText = new StringBuilder();
            private State _state = new State();
            private int _position;
            private int _skipChars;
            private int _defaultFont;
            private int _documentCodePage = 1252;
            private int _tableFont = -1;
            private int _tableCharset = -1;
            private int _red = -1;
            private int _green = -1;
            private int _blue = -1;
            private RTFDomParagraph _paragraph;

            public Parser(RTFDomDocument document, string rtf)
            {
                _document = document;
                _rtf = rtf ?? string.Empty;
            }

            public void Run()
            {
                int start = 0;
                while (start < _rtf.Length && char.IsWhiteSpace(_rtf[start]))
                {
                    start++;
                }
                if (string.CompareOrdinal(_rtf, start, "{\\rtf", 0, 5) != 0)
                {
                    throw new ArgumentException("The text is not RTF: it does not start with {\\rtf.");
                }
                _position = start;
                _state.Format = PlainFormat();
                _paragraph = new RTFDomParagraph();

                while (_position < _rtf.Length)
                {
                    char c = _rtf[_position];
                    if (c != '\\' || _position + 1 >= _rtf.Length || _rtf[_position + 1] != '\'')
                    {
                        FlushBytes();
                    }
                    switch (c)
                    {
                        case '{':
                            _position++;
                            _stack.Push(_state);
                            _state = _state.Copy();
                            break;
                        case '}':
                            _position++;
                            EndGroup();
                            break;
                        case '\\':
                            _position++;
                            ReadControl();
                            break;
                        case '\r':
                        case '\n':
                            _position++;
                            break;
                        default:
                            _position++;
                            Character(c);
                            break;
                    }
                }
                FlushBytes();
                // The text after the last \par is a paragraph only when it holds something.
                if (_paragraph.Elements.Count > 0)
                {
                    EndParagraph();
                }
            }

            private CharFormat PlainFormat()
            {
                return new CharFormat { Font = _defaultFont, HalfPoints = 24 };
            }

            private void EndGroup()
            {
                if (_state.Destination == Destination.FontTable && _tableFont >= 0 && _tableText.Length > 0)
                {
                    // A font entry whose name was not ended by ';'.
                    CommitFont();
                }
                if (_stack.Count > 0)
                {
                    _state = _stack.Pop();
                }
            }

            private void ReadControl()
            {
                if (_position >= _rtf.Length)
                {
                    return;
                }
                char c = _rtf[_position];
                if (!IsAsciiLetter(c))
                {
                    _position++;
                    ControlSymbol(c);
                    return;
                }
                int wordStart = _position;
                while (_position < _rtf.Length && IsAsciiLetter(_rtf[_position]))
                {
                    _position++;
                }
                string word = _rtf.Substring(wordStart, _position - wordStart);
                bool hasParameter = false;
                int parameter = 0;
                if (_position < _rtf.Length && (_rtf[_position] == '-' || char.IsDigit(_rtf[_position])))
                {
                    int parameterStart = _position;
                    _position++;
                    while (_position < _rtf.Length && char.IsDigit(_rtf[_position]))
                    {
                        _position++;
                    }
                    long value;
                    hasParameter = long.TryParse(_rtf.Substring(parameterStart, _position - parameterStart),
                        NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
                    parameter = hasParameter ? (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value)) : 0;
                }
                if (_position < _rtf.Length && _rtf[_position] == ' ')
                {
                    // One space ends the control word and is not text.
                    _position++;
                }
                ControlWord(word, hasParameter, parameter);
            }

            private void ControlSymbol(char c)
            {
                switch (c)
                {
                    case '\\':
                    case '{':
                    case '}':
                        Character(c);
                        break;
                    case '~':
                        Character('\u00A0');
                        break;
                    case '_':
                        Character('\u2011');
                        break;
                    case '*':
                        _state.Destination = Destination.Skip;
                        break;
                    case '\'':
                        HexByte();
                        break;
                    case '\r':
                    case '\n':
                        ControlWord("par", false, 0);
                        break;
                }
            }

            private void HexByte()
            {
                if (_position + 2 > _rtf.Length)
                {
                    _position = _rtf.Length;
                    return;
                }
                int value;
                bool ok = int.TryParse(_rtf.Substring(_position, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
                _position += 2;
                if (!ok)
                {
                    return;
                }
                if (_skipChars > 0)
                {
                    _skipChars--;
                    return;
                }
                if (_state.Destination == Destination.Text)
                {
                    _pendingBytes.Add((byte)value);
                }
                else if (_state.Destination == Destination.FontTable)
                {
                    _tableText.Append(Decode(new[] { (byte)value }, _documentCodePage));
                }
            }

            private void ControlWord(string word, bool hasParameter, int parameter)
            {
                if (_state.Destination == Destination.Skip)
                {
                    if (word == "bin" && hasParameter && parameter > 0)
                    {
                        _position = Math.Min(_rtf.Length, _position + parameter);
                    }
                    return;
                }
                // Pictures, headers and footers are dropped here along with their contents,
                // whereas the XDesigner.RTF library keeps them in its DOM as image, header and
                // footer elements, so this stub's Elements hold only paragraphs of text.
                if (SkippedDestinations.Contains(word))
                {
                    _state.Destination = Destination.Skip;
                    return;
                }
                switch (word)
                {
                    case "fonttbl":
                        _state.Destination = Destination.FontTable;
                        return;
                    case "colortbl":
                        _state.Destination = Destination.ColorTable;
                        return;
                    case "ansicpg":
                        if (hasParameter && parameter > 0)
                        {
                            _documentCodePage = parameter;
                        }
                        return;
                    case "deff":
                        _defaultFont = parameter;
                        _state.Format.Font = parameter;
                        return;
                    case "uc":
                        _state.UnicodeSkip = Math.Max(0, parameter);
                        return;
                    case "u":
                        if (_state.Destination == Destination.Text || _state.Destination == Destination.FontTable)
                        {
                            FlushBytes();
                            Character((char)(parameter < 0 ? parameter + 65536 : parameter));
                        }
                        _skipChars = _state.UnicodeSkip;
                        return;
                }

                if (_state.Destination == Destination.FontTable)
                {
                    if (word == "f")
                    {
                        _tableFont = parameter;
                        _tableCharset = -1;
                        _tableText.Length = 0;
                    }
                    else if (word == "fcharset")
                    {
                        _tableCharset = parameter;
                    }
                    return;
                }
                if (_state.Destination == Destination.ColorTable)
                {
                    if (word == "red")
                    {
                        _red = parameter;
                    }
                    else if (word == "green")
                    {
                        _green = parameter;
                    }
                    else if (word == "blue")
                    {
                        _blue = parameter;
                    }
                    return;
                }

                bool on = !hasParameter || parameter != 0;
                switch (word)
                {
                    // Tables are flattened here: \row ends a paragraph and \cell becomes a tab
                    // inside it, whereas the XDesigner.RTF library builds table, row and cell
                    // elements in its DOM.
                    case "par":
                    case "sect":
                    case "row":
                        EndParagraph();
                        break;
                    case "line":
                        _paragraph.AppendChild(new RTFDomLineBreak());
                        break;
                    case "tab":
                    case "cell":
                        Character('\t');
                        break;
                    case "emdash":
                        Character('\u2014');
                        break;
                    case "endash":
                        Character('\u2013');
                        break;
                    case "bullet":
                        Character('\u2022');
                        break;
                    case "lquote":
                        Character('\u2018');
                        break;
                    case "rquote":
                        Character('\u2019');
                        break;
                    case "ldblquote":
                        Character('\u201C');
                        break;
                    case "rdblquote":
                        Character('\u201D');
                        break;
                    case "pard":
                        _state.Alignment = RTFAlignment.Left;
                        break;
                    case "ql":
                        _state.Alignment = RTFAlignment.Left;
                        break;
                    case "qc":
                        _state.Alignment = RTFAlignment.Center;
                        break;
                    case "qr":
                        _state.Alignment = RTFAlignment.Right;
                        break;
                    case "qj":
                        _state.Alignment = RTFAlignment.Justify;
                        break;
                    case "plain":
                        _state.Format = PlainFormat();
                        break;
                    case "f":
                        _state.Format.Font = parameter;
                        break;
                    case "fs":
                        if (hasParameter && parameter > 0)
                        {
                            _state.Format.HalfPoints = parameter;
                        }
                        break;
                    case "b":
                        _state.Format.Bold = on;
                        break;
                    case "i":
                        _state.Format.Italic = on;
                        break;
                    case "ul":
                        _state.Format.Underline = on;
                        break;
                    case "ulnone":
                        _state.Format.Underline = false;
                        break;
                    case "strike":
                        _state.Format.Strikeout = on;
                        break;
                    case "cf":
                        _state.Format.Color = parameter;
                        break;
                }
            }

            private void Character(char c)
            {
                if (_skipChars > 0)
                {
                    _skipChars--;
                    return;
                }
                switch (_state.Destination)
                {
                    case Destination.Text:
                        AppendText(c.ToString());
                        break;
                    case Destination.FontTable:
                        if (c == ';')
                        {
                            CommitFont();
                        }
                        else
                        {
                            _tableText.Append(c);
                        }
                        break;
                    case Destination.ColorTable:
                        if (c == ';')
                        {
                            _colors.Add(_red < 0 && _green < 0 && _blue < 0
                                ? Color.Empty
                                : Color.FromArgb(Clamp(_red), Clamp(_green), Clamp(_blue)));
                            _red = _green = _blue = -1;
                        }
                        break;
                }
            }

            private void CommitFont()
            {
                if (_tableFont >= 0)
                {
                    _fontNames[_tableFont] = _tableText.ToString().Trim();
                    int codePage = CodePageOfCharset(_tableCharset);
                    if (codePage > 0)
                    {
                        _fontCodePages[_tableFont] = codePage;
                    }
                }
                _tableText.Length = 0;
                _tableFont = -1;
                _tableCharset = -1;
            }

            private void FlushBytes()
            {
                if (_pendingBytes.Count == 0)
                {
                    return;
                }
                int codePage;
                if (!_fontCodePages.TryGetValue(_state.Format.Font, out codePage))
                {
                    codePage = _documentCodePage;
                }
                string text = Decode(_pendingBytes.ToArray(), codePage);
                _pendingBytes.Clear();
                AppendText(text);
            }

            private void AppendText(string text)
            {
                var format = _state.Format;
                var elements = _paragraph.Elements;
                var last = elements.Count > 0 ? elements[elements.Count - 1] as RTFDomText : null;
                if (last != null && SameFormat(last.Format, format))
                {
                    last.Text += text;
                    return;
                }
                _paragraph.AppendChild(new RTFDomText(text, ToTextFormat(format)));
            }

            private void EndParagraph()
            {
                _paragraph.Alignment = _state.Alignment;
                _document.AppendChild(_paragraph);
                _paragraph = new RTFDomParagraph();
            }

            private RTFTextFormat ToTextFormat(CharFormat format)
            {
                string fontName;
                _fontNames.TryGetValue(format.Font, out fontName);
                return new RTFTextFormat
                {
                    FontName = fontName,
                    FontSize = format.HalfPoints / 2f,
                    Bold = format.Bold,
                    Italic = format.Italic,
                    Underline = format.Underline,
                    Strikeout = format.Strikeout,
                    TextColor = format.Color > 0 && format.Color < _colors.Count ? _colors[format.Color] : Color.Empty
                };
            }

            private bool SameFormat(RTFTextFormat existing, CharFormat format)
            {
                var other = ToTextFormat(format);
                return existing.FontName == other.FontName && existing.FontSize == other.FontSize
                    && existing.Bold == other.Bold && existing.Italic == other.Italic
                    && existing.Underline == other.Underline && existing.Strikeout == other.Strikeout
                    && existing.TextColor == other.TextColor;
            }

            private static string Decode(byte[] bytes, int codePage)
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(codePage);
                }
                catch (Exception)
                {
                    // A code page this runtime does not have: bytes are read as Latin-1.
                    encoding = Encoding.GetEncoding(28591);
                }
                return encoding.GetString(bytes);
            }

            /// <summary>Windows code page of an RTF \fcharset value (0 when the document's applies).</summary>
            private static int CodePageOfCharset(int charset)
            {
                switch (charset)
                {
                    case 128: return 932;
                    case 129: return 949;
                    case 134: return 936;
                    case 136: return 950;
                    case 161: return 1253;
                    case 162: return 1254;
                    case 163: return 1258;
                    case 177: return 1255;
                    case 178: return 1256;
                    case 186: return 1257;
                    case 204: return 1251;
                    case 222: return 874;
                    case 238: return 1250;
                    default: return 0;
                }
            }

            private static int Clamp(int value)
            {
                return Math.Max(0, Math.Min(255, value));
            }

            private static bool IsAsciiLetter(char c)
            {
                return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
            }
        }
    }
}
