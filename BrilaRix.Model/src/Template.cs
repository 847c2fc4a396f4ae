/*
 * Stored template binding a name to a Document plus a System flag. Name is Required and tagged for
 * an index called NameIndex, and every property has a lowercase JSON key.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using System.ComponentModel.DataAnnotations;
using BrilaRix.Model.DB;
using Newtonsoft.Json;

namespace BrilaRix.Model
{
    public class Template : PersistentEntity
    {
        #region [ Properties ]

        [Required]
        [Index("NameIndex", true)]
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("system")]
        public bool System { get; set; }

        [JsonProperty("document")]
        public Document Document { get; set; }

        #endregion
    }
}
