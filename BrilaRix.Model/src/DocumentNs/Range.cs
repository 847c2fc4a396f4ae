/*
 * Describes a run of items by direction, start index and count, stored under the JSON keys
 * direction, startIndex and count.
 */
using System;
using Newtonsoft.Json;

namespace BrilaRix.Model.DocumentNs
{
    [Serializable]
    public class Range : RuntimeEntity
    {
        [JsonProperty("direction")]
        public RangeDirection Direction { get; set; }

        [JsonProperty("startIndex")]
        public int StartIndex { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
