/*
 * Maps a JSON object's "data" member to a list of strings, read through
 * SingleValueArrayConverter<string>.
 */
using System.Collections.Generic;
using BrilaRix.Model.Converters;
using Newtonsoft.Json;

namespace BrilaRix.Model
{
    [System.Serializable]
    class ListResultWraper
    {
        [JsonProperty("data")]
        [JsonConverter(typeof(SingleValueArrayConverter<string>))]
        public List<string> Data { get; set; }
    }
}
