/*
 * Drawing units, where each value carries a display name and an uppercase JSON name.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace CADConnect.Enums
{
    public enum Unit
    {
        [Description("Inches")]
        [JsonProperty("INCHES")]
        Inches,

        [Description("Millimeters")]
        [JsonProperty("MILLIMETERS")]
        Millimeters
    }
}
