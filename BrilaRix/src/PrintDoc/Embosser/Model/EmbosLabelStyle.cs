/*
 * Holds a label's vertical alignment. It allows only "middle", "top" or "bottom" (case-sensitive)
 * and falls back to "middle" for null, empty or any other value, so the builders always get a
 * known value.
 */
namespace BrilaRix.PrintDoc.Embosser.Model
{
    using System.Linq;

    public class EmbosLabelStyle
    {
        private const string _defaultVerticalAlign = "middle";
        private readonly string[] verticalAlignAllowed = { "middle", "top", "bottom" };

        public string VerticalAlign { get; set; }

        public EmbosLabelStyle() : this(null)
        {
        }

        public EmbosLabelStyle(string verticalAlign)
        {
            // Only an exact match is kept. For example, "Bottom" becomes "middle".
            if (!string.IsNullOrEmpty(verticalAlign) && verticalAlignAllowed.Contains(verticalAlign))
                this.VerticalAlign = verticalAlign;
            else
                this.VerticalAlign = _defaultVerticalAlign;
        }
    }

}
