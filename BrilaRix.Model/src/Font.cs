/*
 * Font holds a serializable description of a text style: typeface name, size, two color values and
 * a set of on/off flags. Newtonsoft maps each property to the lowercase JSON key given in its
 * attribute.
 */
using System;
using Newtonsoft.Json;

namespace BrilaRix.Model {
    [Serializable]
    public class Font : RuntimeEntity {
        /// <summary>
        /// These two typeface names are exposed as constants so that callers compare Name against
        /// identical strings.
        /// </summary>
        public const string EmbosserMs = "Embosser MS";
        public const string EmbosserPes400 = "Embosser PES 400";

        [JsonProperty("name")]
        public virtual string Name { get; set; }

        [JsonProperty("size")]
        public virtual float Size { get; set; }

        /// <summary>
        /// Color and Background are plain ints. Nothing here says how a color is packed into them.
        /// </summary>
        [JsonProperty("color")]
        public virtual int Color { get; set; }

        [JsonProperty("background")]
        public virtual int Background { get; set; }

        [JsonProperty("bold")]
        public virtual bool Bold { get; set; }

        [JsonProperty("underline")]
        public virtual bool Underline { get; set; }

        [JsonProperty("italics")]
        public virtual bool Italics { get; set; }

        [JsonProperty("uppercase")]
        public virtual bool Uppercase { get; set; }

        [JsonProperty("strikethrough")]
        public virtual bool Strikethrough { get; set; }

        [JsonProperty("superscript")]
        public virtual bool Superscript { get; set; }

        [JsonProperty("subscript")]
        public virtual bool Subscript { get; set; }
    }
}
