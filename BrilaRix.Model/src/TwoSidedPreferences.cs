/*
 * Runtime entity carrying five boolean printing choices for two-sided output, serialized to JSON
 * under camelCase keys and marked Serializable. Every property is virtual, so derived types can
 * override it, and each defaults to false.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace BrilaRix.Model
{
    using System;

    using BrilaRix.Model.Wizard;
    using Newtonsoft.Json;

    [Serializable]
    public class TwoSidedPreferences : RuntimeEntity
    {
        #region [ Properties ]

        [JsonProperty("isNew")]
        public virtual bool IsNew { get; set; }

        [JsonProperty("twoSidedPrint")]
        public virtual bool TwoSidedPrint { get; set; }

        [JsonProperty("sameContentPrint")]
        public virtual bool SameContentPrint { get; set; }

        [JsonProperty("invertedPrint")]
        public virtual bool InvertedPrint { get; set; }

        [JsonProperty("printOrderDisplay")]
        public virtual bool PrintOrderDisplay { get; set; }

        #endregion
    }
}
