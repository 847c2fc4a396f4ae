/*
 * Holds the visual settings of a label as a JSON-mapped entity: font, label and paper colors, wrap
 * mode, an optional flag, and autosize and border switches.
 */
using BrilaRix.Model.Converters;
using Newtonsoft.Json;
using System;

namespace BrilaRix.Model
{
    [Serializable]
    public class Decoration: RuntimeEntity
    {
        [JsonProperty("font")]
        public virtual Font Font { get; set; }


        [JsonProperty("labelColor")]
        public virtual int LabelColor { get; set; }

        [JsonProperty("paperColor")]
        public virtual int PaperColor { get; set; }

        /// <summary>
        /// WrapMode goes through a custom converter, while Flag uses Newtonsoft's
        /// StringEnumConverter. Flag is therefore written as the enum member name, or as null when
        /// unset.
        /// </summary>
        [JsonProperty("wrapMode")]
        [JsonConverter(typeof(WrapModeTypeEnumConverter))]
        public virtual WrapMode WrapMode { get; set; }

        [JsonProperty("flag")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public virtual Flag? Flag { get; set; }

        [JsonProperty("autosizeContent")]
        public virtual bool AutosizeContent { get; set; }

        [JsonProperty("labelBorder")]
        public virtual bool LabelBorder { get; set; }

    }
}
