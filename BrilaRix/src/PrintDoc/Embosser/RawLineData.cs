/*
 * One laid-out line ready for placement: its text after filtering and wrapping, the style it came
 * with, and the line height the builder summed for vertical alignment and used to step Y.
 */
namespace BrilaRix.PrintDoc.Embosser
{

    using BrilaRix.PrintDoc.Embosser.Model;

    public class RawLineData
    {
        public string Text { get; set; }
        public EmbosLineStyle Style { get; set; }
        /// <summary>
        /// Held in the builder's units. Both builders store a whole number here.
        /// </summary>
        public double LineHeight { get; set; }

        public RawLineData(string text, EmbosLineStyle style, double lineHeight)
        {
            Text = text;
            Style = style;
            LineHeight = lineHeight;
        }
    }
}
