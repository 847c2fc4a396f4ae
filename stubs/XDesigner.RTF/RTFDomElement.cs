// Stand-in for the XDesigner.RTF DOM element types (this is not the real library). 004's PanMark
// reader keeps RTFDomDocument.Elements (an RTFDomElementList) as a label's text; this small DOM is
// what the parser in RTFDomDocument builds: paragraphs holding text runs and line breaks.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text;

namespace XDesigner.RTF
{
    /// <summary>A node of the RTF DOM.</summary>
    public abstract class RTFDomElement
    {
        private readonly RTFDomElementList _elements = new RTFDomElementList();

        /// <summary>The child nodes, in document order.</summary>
        public RTFDomElementList Elements
        {
            get { return _elements; }
        }

        /// <summary>The node that holds this one (null for the document).</summary>
        public RTFDomElement Parent { get; internal set; }

        /// <summary>The plain text of the node and its children.</summary>
        public virtual string InnerText
        {
            get
            {
                var text = new StringBuilder();
                foreach (var element in _elements)
                {
                    text.Append(element.InnerText);
                }
                return text.ToString();
            }
        }

        internal void AppendChild(RTFDomElement element)
        {
            element.Parent = this;
            _elements.Add(element);
        }
    }

    /// <summary>A list of DOM nodes.</summary>
    public class RTFDomElementList : Collection<RTFDomElement>
    {
    }

    public enum RTFAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    /// <summary>One paragraph (ended by \par in the RTF text); its children are runs and line breaks.</summary>
    public class RTFDomParagraph : RTFDomElement
    {
        public RTFAlignment Alignment { get; internal set; }
    }

    /// <summary>Text written with one character format.</summary>
    public class RTFDomText : RTFDomElement
    {
        internal RTFDomText(string text, RTFTextFormat format)
        {
            Text = text;
            Format = format;
        }

        public string Text { get; internal set; }

        public RTFTextFormat Format { get; private set; }

        public override string InnerText
        {
            get { return Text; }
        }
    }

    /// <summary>A line break inside a paragraph (\line).</summary>
    public class RTFDomLineBreak : RTFDomElement
    {
        public override string InnerText
        {
            get { return "\r\n"; }
        }
    }

    /// <summary>The character format of a text run.</summary>
    public class RTFTextFormat
    {
        /// <summary>Font name from the font table (null when the RTF text names none).</summary>
        public string FontName { get; internal set; }

        /// <summary>Font size in points (RTF's \fs is in half points; 12 unless set).</summary>
        public float FontSize { get; internal set; }

        public bool Bold { get; internal set; }

        public bool Italic { get; internal set; }

        public bool Underline { get; internal set; }

        public bool Strikeout { get; internal set; }

        /// <summary>Text colour from the colour table; Color.Empty for the automatic colour.</summary>
        public Color TextColor { get; internal set; }
    }
}
