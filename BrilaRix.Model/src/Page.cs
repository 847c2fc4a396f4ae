/*
 * Page groups a page's geometry: grid layout (validated through ValidateObject), margins, size,
 * and X/Y offsets. The offsets use capitalized JSON keys, unlike the other properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

using BrilaRix.Annotations;

namespace BrilaRix.Model {
    [Serializable]
    public class Page : RuntimeEntity {
        [ValidateObject]
        [JsonProperty("layout")]
        public Layout Layout { get; set; }

        [JsonProperty("margins")]
        public Margins Margins { get; set; }

        [JsonProperty("size")]
        public Size Size { get; set; }

        [JsonProperty("OffsetX")]
        public virtual float OffsetX{get;set;}

        [JsonProperty("OffsetY")]
        public virtual float OffsetY {get;set;}
    }
}
