/*
 * Groups a label's size, margins, repeat and corner sizes with a switch for fitting height to
 * content, each under a fixed JSON property name.
 */
using Newtonsoft.Json;
using System;

namespace BrilaRix.Model
{
    [Serializable]
    public class Dimensions: RuntimeEntity
    {
        [JsonProperty("label")]
        public virtual Size Label { get; set; }

        [JsonProperty("labelMargins")]
        public virtual Margins LabelMargins { get; set; }

        [JsonProperty("repeat")]
        public virtual Size Repeat { get; set; }

        [JsonProperty("corner")]
        public virtual Size Corner { get; set; }

        [JsonProperty("heightToContentFit")]
        public virtual bool HeightToContentFit { get; set; }
    }
}
