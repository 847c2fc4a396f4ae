/*
 * A serializable image item that carries text and its styling. Each setter returns early when the
 * value is unchanged; otherwise it stores the value and raises OnPropertyChanged with the
 * property's name. The color is held twice: as a WPF Color for use in code and as a hex string
 * that is written to JSON. The Color is rebuilt from that string after deserialization.
 */
using System.Windows.Media;
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using BrilaRix.Model.Converters;

namespace BrilaRix.Model.LabelNs
{   
    [Serializable]
    public class ArchedTextItem : ImageItem
    {
        private string text;
        [JsonProperty("text")]
        [JsonConverter(typeof(HtmlSafeConverter))]
        public string Text
        {
            get { return text; }
            set
            {
                // Ordinal comparison means a change of case alone still counts as a change and
                // raises a notification.
                if (string.Equals(text, value, StringComparison.Ordinal))
                    return;
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        private bool invertText;
        [JsonProperty("invertText")]
        public bool InvertText
        {
            get { return invertText; }
            set
            {
                if (invertText == value)
                    return;
                invertText = value;
                OnPropertyChanged(nameof(InvertText));
            }
        }

        /// <summary>
        /// This private field is the JSON form of the color, and the TextColor setter is what keeps
        /// it current.
        /// </summary>
        [JsonProperty("textColor")]
        private string textColorHex; // Hex representation
        [NonSerialized]
        private Color textColor;
        public Color TextColor
        {
            get { return textColor; }
            set
            {
                if (Color.Equals(textColor, value))
                    return;
                textColor = value;
                OnPropertyChanged(nameof(TextColor));
                // The hex string is refreshed only after change handlers have run, so during
                // OnPropertyChanged it still holds the previous color.
                textColorHex = ColorToHex(value);
            }
        }

        /// <summary>
        /// Without a stored hex string, textColor keeps default(Color), where all four channels are
        /// 0.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Restore the `Color` object after deserialization
            if (textColorHex != null)
                textColor = HexToColor(textColorHex);
        }

        private string ColorToHex(Color color)
        {
            // Writes alpha first, so A=255, R=255, G=0, B=128 gives "#FFFF0080", which HexToColor
            // reads back to the same color.
            return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        private Color HexToColor(string hex)
        {
            // Throws on a null or malformed string.
            return (Color)ColorConverter.ConvertFromString(hex);
        }

        private string font;
        [JsonProperty("font")]
        public string Font
        {
            get { return font; }
            set
            {
                if (string.Equals(font, value, StringComparison.Ordinal))
                    return;
                font = value;
                OnPropertyChanged(nameof(Font));
            }
        }

        private int startAngle;
        [JsonProperty("startAngle")]
        public int StartAngle
        {
            get { return startAngle; }
            set
            {
                if (startAngle == value)
                    return;
                startAngle = value;
                OnPropertyChanged(nameof(StartAngle));
            }
        }

        private float spacing;
        [JsonProperty("spacing")]
        public float Spacing
        {
            get { return spacing; }
            set
            {
                // Exact float comparison, so 0.1f and 0.10000001f count as different and raise a
                // change.
                if (spacing == value)
                    return;
                spacing = value;
                OnPropertyChanged(nameof(Spacing));
            }
        }

        private float radiusToFontSizeRatio;
        [JsonProperty("radiusToFontSizeRatio")]
        public float RadiusToFontSizeRatio
        {
            get { return radiusToFontSizeRatio; }
            set
            {
                if (radiusToFontSizeRatio == value)
                    return;
                radiusToFontSizeRatio = value;
                OnPropertyChanged(nameof(RadiusToFontSizeRatio));
            }
        }

        private TextStyle textStyle;
        [JsonProperty("textStyle")]
        public TextStyle TextStyle
        {
            get { return textStyle; }
            set
            {
                // Reference comparison: a new TextStyle with the same flags still raises a change,
                // while toggling IsBold on the current instance does not raise one here.
                if (textStyle == value)
                    return;
                textStyle = value;
                OnPropertyChanged(nameof(TextStyle));
            }
        }
    }
}
