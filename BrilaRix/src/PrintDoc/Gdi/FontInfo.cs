namespace BrilaRix.PrintDoc.Gdi
{
    /// <summary>
    /// What a canvas needs to draw a run of text: the family name, the size in the canvas's
    /// units, the colour packed as ARGB and the CSS style and weight names.
    /// </summary>
    public class FontInfo
    {
        public string FontName { get; set; }
        public float FontSize { get; set; }
        public int FontColor { get; set; }
        public string FontStyle { get; set; }
        public string FontWeight { get; set; }
    }
}
