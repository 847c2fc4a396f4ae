using System;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace BrilaRix.Model {
    [Serializable]
    public class Layout : RuntimeEntity {
        [JsonProperty("columns")]
        [Range(1, 99)]
        public int Columns { get; set; }

        [JsonProperty("rows")]
        [Range(1, 99)]
        public int Rows { get; set; }

        public override string ToString() {
            return FormattableString.Invariant($"{{T: \"Layout\", Columns: {Columns}, Rows: {Rows}, RuntimeId: \"{RuntimeId ?? "null"}\", Error: \"{Error ?? "null"}\"}}");
        }
    }
}
