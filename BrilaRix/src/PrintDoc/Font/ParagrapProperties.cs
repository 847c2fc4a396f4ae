/*
 * Holds paragraph-level settings for WPF's text formatter in fields that are assigned through
 * setter methods and exposed through the read-only overrides that the formatter queries. Any field
 * that is never set keeps its type's default value.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace BrilaRix.PrintDoc.Font
{

    public class ParagrapProperties : System.Windows.Media.TextFormatting.TextParagraphProperties
    {
        /// <summary>
        /// Run properties used where no run supplies its own, for example at the paragraph end.
        /// </summary>
        private TextRunProperties defTextRunProperties;
        private bool firstLineInParagraph;
        private FlowDirection flowDirection;
        private double indent;
        /// <summary>
        /// Stored unchanged and returned by the LineHeight override; nothing here derives it.
        /// </summary>
        private double lineHeight;
        private TextAlignment textAlignment;
        private TextMarkerProperties textMarkerProperties;
        /// <summary>
        /// Decides whether a line that does not fit the formatting width is wrapped.
        /// </summary>
        private TextWrapping textWrapping;

        #region Properties
        public override TextRunProperties DefaultTextRunProperties => defTextRunProperties;
        public override bool FirstLineInParagraph => firstLineInParagraph;
        public override FlowDirection FlowDirection => flowDirection;
        public override double Indent => indent;
        public override double LineHeight => lineHeight;
        public override TextAlignment TextAlignment => textAlignment;

        public override TextMarkerProperties TextMarkerProperties => textMarkerProperties;    
        public override TextWrapping TextWrapping => textWrapping;
        #endregion

        #region Methods

        /// <summary>
        /// The setters may be called in any order, but they must be called before a line is
        /// formatted with this instance, because the overrides only read the fields.
        /// </summary>
        public void SetDefTextRunProperties(
           TextRunProperties textProperties)
        {
            defTextRunProperties = textProperties;
        }

        public void setFirstLineInParagraph(bool val)
        {
            firstLineInParagraph = val;
        }

        public void setFlowDirection(FlowDirection flowDirection)
        {
            this.flowDirection = flowDirection;
        }

        public void SetIndent(double indent)
        {
            this.indent = indent;
        }

        public void SetLineHeight(double lineHeight)
        {
            this.lineHeight = lineHeight;
        }

        public void SetTextAlignment(TextAlignment textAlignment)
        {
            this.textAlignment = textAlignment;
        }

        public void SetTextMarkerProperties(TextMarkerProperties textMarkerProperties)
        {
            this.textMarkerProperties = textMarkerProperties;
        }

        public void SetTextWrapping(TextWrapping textWrapping)
        {
            this.textWrapping = textWrapping;
        }
        #endregion
    }
}
