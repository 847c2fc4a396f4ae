/*
 * MediaType is a stored media type identified by its name. Its constants list the known media
 * names, and the block with the Epdm prefix forms its own group. Equality and hash codes depend
 * only on Name, so two records with different Id values but the same Name, for example "Flag",
 * compare equal. Name and IconName can be written as XML elements as well as JSON.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BrilaRix.Model {
    [Serializable]
    public class MediaType : PersistentEntity {
        /// <summary>
        /// Component stands apart from the grouped constants below.
        /// </summary>
        public const string Component = "Component";

        public const string NonLaminated       =    "Non-Laminated";
        public const string RaisedPanel        =     "Raised Panel";
        public const string Safety             =     "Safety";
        public const string ContinuousTape     =     "Continuous Tape";
        public const string SelfLaminating     =     "Self-Laminating";
        public const string TurnTell           =     "Turn-Tell";
        public const string Flag               =     "Flag";
        public const string HeatShrink         =     "Heat Shrink";
        public const string MarkerPlates       =      "Marker Plates";

        public const string EpdmDieCutLabelGap             = "Die-cut Label(Gap)";
        public const string EpdmDieCutLabelBlackMark       = "Die-cut Label(BM)";
        public const string EpdmBlackMarkDieCut            =      "Black Mark Die-cut Label(Gap)";
        public const string EpdmFullPageLabel              =     "Full-page Label";
        public const string EpdmBlackMarkFullPageLabel     =     "Black Mark Full-page Label";
        public const string EpdmContinuousPaper            =     "Continuous Paper";
        public const string EpdmBlackMarkContinuousPaper   =     "Black Mark Continuous Paper";
        public const string EpdmTransparentDieCutLabel     =     "Transparent Die-cut Label";
        public const string EpdmTransparentFullPageLabel   =     "Transparent Full-page Label";



        [JsonProperty("name")]
        [Required]
        [XmlElement("name")]
        public virtual string Name { get; set; }

        [MaxLength]
        public virtual string Icon { get; set; }

        [JsonProperty("iconName")]
        [XmlElement("iconName")]
        [Required]
        public virtual string IconName { get; set; }

        [JsonProperty("system")]
        [Required]
        public virtual bool System { get; set; }

        public virtual bool Equals(MediaType other) {
            // string.Equals is ordinal and treats two null names as equal. The object overload
            // screens out null before calling this method.
            return string.Equals(Name, other.Name);
        }

        /// <summary>
        /// The checks run in order: null, same reference, exact runtime type, then name. A subclass
        /// instance is therefore never equal to a base instance, even with the same name.
        /// </summary>
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            if (obj.GetType() != this.GetType()) {
                return false;
            }
            return Equals((MediaType)obj);
        }

        public override int GetHashCode() {
            // A null name hashes to 0. This agrees with Equals, where two null names compare
            // equal.
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
