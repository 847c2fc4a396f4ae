/*
 * Holds one line's horizontal alignment and wrap mode as free strings. Builders compare them
 * against "center"/"right" and "word"/"char", and treat null or other values as left aligned with
 * no wrapping.
 */
namespace BrilaRix.PrintDoc.Embosser.Model
{
    public class EmbosLineStyle
    {

        public string HorizontalAlign { get; set; }
        public string WordWrap { get; set; }

        public EmbosLineStyle()
            : this(null, null)
        {
        }

        public EmbosLineStyle(string horizontalAlign, string wordWrap)
        {
            this.HorizontalAlign = horizontalAlign;
            this.WordWrap = wordWrap;
        }

    }
}
