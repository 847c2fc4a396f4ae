/*
 * Adds a nullable Id, the DataAnnotations key serialized as "id", on top of RuntimeEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace BrilaRix.Model {
    [Serializable]
    public abstract class PersistentEntity : RuntimeEntity {
        [JsonProperty("id")]
        [Key]
        public virtual int? Id { get; set; }
    }
}
