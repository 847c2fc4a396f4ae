using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BrilaRix.Model
{
    /// <summary>
    /// Base entity with run-time id.
    /// </summary>
    [Serializable]
    public abstract class RuntimeEntity : AbstractEntity
    {
        /// <summary>
        /// Run-time id
        /// </summary>
        [JsonProperty("@runtime-id")]
        public virtual string RuntimeId { get; set; }

        public RuntimeEntity()
        {
            // Every new instance, including one created during deserialization, gets a fresh id
            // until a stored value overwrites it.
            RuntimeId = Guid.NewGuid().ToString();
        }
    }
}
