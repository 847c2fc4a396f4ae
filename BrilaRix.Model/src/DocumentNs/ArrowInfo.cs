/*
 * Holds an arrow's size and angle as two doubles under the JSON keys "size" and "angle".
 */
using System;
using Newtonsoft.Json;

namespace BrilaRix.Model.DocumentNs
{
    [Serializable]
    public class ArrowInfo
    {
        [JsonProperty("size")]
        public double Size { get; set; }

        [JsonProperty("angle")]
        public double Angle { get; set; }
    }
}
