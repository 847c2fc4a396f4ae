using System;
using System.Globalization;
using BrilaRix.Model.LabelNs;
using Color = System.Windows.Media.Color;

namespace BrilaRix.PrintDoc.Gdi
{
    /// <summary>
    /// Colours as the model keeps them (a CSS colour string in styles, an ARGB int in pens and
    /// fonts) turned into WPF colours and canvas pens, and back.
    /// </summary>
    public class PenUtil
    {
        private static readonly PenUtil Instance = new PenUtil();

        public static PenUtil GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// "#RGB", "#RRGGBB", "#AARRGGBB", a colour name or "rgb(r, g, b)" / "rgba(r, g, b, a)"
        /// with a between 0 and 1; null, empty or unreadable text gives null.
        /// </summary>
        public static Color? GetColor(string color)
        {
            if (string.IsNullOrWhiteSpace(color))
                return null;
            color = color.Trim();
            if (color.StartsWith("rgb", StringComparison.OrdinalIgnoreCase))
            {
                int open = color.IndexOf('('), close = color.IndexOf(')');
                if (open < 0 || close < open)
                    return null;
                string[] parts = color.Substring(open + 1, close - open - 1).Split(',');
                if (parts.Length < 3)
                    return null;
                byte alpha = 255;
                if (parts.Length > 3)
                    alpha = (byte)Math.Round(255 * double.Parse(parts[3].Trim(), CultureInfo.InvariantCulture));
                return Color.FromArgb(alpha, byte.Parse(parts[0].Trim()), byte.Parse(parts[1].Trim()), byte.Parse(parts[2].Trim()));
            }
            try
            {
                return (Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Packs a colour as ARGB: opaque black is 0xFF000000.
        /// </summary>
        public int CreateColor(Color color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        public Color CreateColor(int color)
        {
            return Color.FromArgb((byte)(color >> 24), (byte)(color >> 16), (byte)(color >> 8), (byte)color);
        }

        /// <summary>
        /// The canvas pen for a model pen; the pattern goes to the canvas as its lower-case name
        /// ("solid", "double", "dotted", "dashed").
        /// </summary>
        public IPen CreatePen(ICanvas canvas, Pen pen)
        {
            return canvas.CreatePen(CreateColor(pen.Color), pen.Thickness, pen.Pattern.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// "#AARRGGBB"; no colour gives null.
        /// </summary>
        public string ConvertColorToString(Color? color)
        {
            if (color == null)
                return null;
            var c = color.Value;
            return $"#{c.A:X2}{c.R:X2}{c.G:X2}{c.B:X2}";
        }

        /// <summary>
        /// Flips each RGB channel and keeps the colour opaque; no colour stays none.
        /// </summary>
        public Color? InvertColor(Color? color)
        {
            if (color == null)
                return null;
            var c = color.Value;
            return Color.FromArgb(255, (byte)~c.R, (byte)~c.G, (byte)~c.B);
        }
    }
}
