/*
 * Maps a decoration's font onto a CSS-like Style with string values. A null decoration or a null
 * font gives a Style with nothing set.
 */
using System.Collections.Generic;
using BrilaRix.Model;

namespace BrilaRix
{
    /// <summary>
    /// The text style a format's decoration gives: its font's family, size, colour ("#RRGGBB"),
    /// weight, slant, underline/strike-through and upper case.
    /// </summary>
    public static class DecorationUtils
    {
        public static Style GenerateStyleFromDecoration(Decoration decoration)
        {
            var style = new Style();
            Font font = decoration?.Font;
            if (font == null)
                return style;

            style.FontFamily = font.Name;
            // A size of zero or less is left unset.
            if (font.Size > 0)
                style.FontSize = font.Size;
            // font.Color is read as 0xRRGGBB and higher bits are dropped, so 0xFF8000 gives
            // "#FF8000".
            style.Color = string.Format("#{0:X2}{1:X2}{2:X2}", (font.Color >> 16) & 0xFF, (font.Color >> 8) & 0xFF, font.Color & 0xFF);
            style.FontWeight = font.Bold ? "bold" : "normal";
            style.FontStyle = font.Italics ? "italic" : "normal";

            var decorations = new List<string>();
            if (font.Underline)
                decorations.Add("underline");
            if (font.Strikethrough)
                decorations.Add("line-through");
            // Both flags together give "underline line-through", and neither gives "none".
            style.TextDecoration = decorations.Count > 0 ? string.Join(" ", decorations) : "none";

            // Without Uppercase, TextTransform is left unset.
            if (font.Uppercase)
                style.TextTransform = "uppercase";
            return style;
        }
    }
}
