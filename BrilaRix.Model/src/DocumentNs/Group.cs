/*
 * A serializable group record that maps a Range, a caption, a list of content items, a Series and
 * an array of label indexes to camel-case JSON keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using BrilaRix.Model.LabelNs;


namespace BrilaRix.Model.DocumentNs
{
    [Serializable]
    public class Group : RuntimeEntity
    {
        [JsonProperty("range")]
        public Range Range { get; set; }
        [JsonProperty("caption")]
        public string Caption { get; set; }
        [JsonProperty("groupObjects")]
        public List<ContentItem> GroupObjects { get; set; }
        [JsonProperty("series")]
        public Series Series { get; set; }
        [JsonProperty("labelIdxs")]
        public int[] LabelIdxs { get; set; }
    }
}
