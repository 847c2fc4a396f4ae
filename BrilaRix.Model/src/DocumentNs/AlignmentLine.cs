using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;

namespace BrilaRix.Model.DocumentNs {
    [Serializable]
    public class AlignmentLine {
        [JsonProperty("type")]
        public AlignmentLineType Type { get; set; }

        [JsonProperty("width")]
        public double Width { get; set; }

        [JsonProperty("position")]
        public double Position { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        [GeneratedCode("Fody.ToString", "1.7.2.0")]
        [DebuggerNonUserCode]
        public override string ToString() {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{{T: ""AlignmentLine"", Type: ""{0}"", Width: {1}, Position: {2}, Color: ""{3}""}}",
                this.Type,
                this.Width,
                this.Position,
                this.Color
                ?? "null");
        }
    }
}
