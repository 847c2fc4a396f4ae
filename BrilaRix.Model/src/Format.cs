/*
 * Format describes a stored print format: its name, version, printer and media types, page
 * geometry, units, cut type and decoration, plus optional watermark and template data.
 * DataAnnotations attributes mark required and length-limited fields, and ValidateObject on Page
 * asks for the nested page to be validated as well. Newtonsoft maps most properties to lowercase
 * JSON keys, and a few go through custom converters. TemplateImage carries the binary images that
 * belong to a template. Format refers to them through TemplateImages, which is kept out of JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

using BrilaRix.Annotations;
using BrilaRix.Model.Converters;

namespace BrilaRix.Model {
    [Serializable]
    public class Format : PersistentEntity {
        /// <summary>
        /// This is the backing field for UIUnit. A null value means the UI unit follows Unit.
        /// </summary>
        Unit? uiUnit;

        [Required]
        [StringLength(50)]
        [JsonProperty("name")]
        public virtual string Name { get; set; }

        [StringLength(50)]
        [JsonProperty("partName")]
        [Required]
        public virtual string PartName { get; set; }

        [Required]
        [JsonProperty("version")]
        public virtual int Version { get; set; }

        [JsonProperty("createdBy")]
        public virtual string CreatedBy { get; set; }

        /// <summary>
        /// Description is passed through HtmlSafeConverter when it is read from or written to JSON.
        /// </summary>
        [JsonConverter(typeof(HtmlSafeConverter))]
        [JsonProperty("description")]
        public virtual string Description { get; set; }

        [JsonProperty("printerType")]
        [Required]
        public virtual PrinterType PrinterType { get; set; }

        public virtual MediaType MediaType { get; set; }

        [JsonProperty("page")]
        [ValidateObject]
        [Required]
        public virtual Page Page { get; set; }

        [Required]
        [JsonProperty("dimensions")]
        public virtual Dimensions Dimensions { get; set; }

        /// <summary>
        /// Unit and UIUnit are both read and written through UnitsEnumConverter, so they share one
        /// JSON representation.
        /// </summary>
        [Required]
        [JsonProperty("unit")]
        [JsonConverter(typeof(UnitsEnumConverter))]
        public virtual Unit Unit { get; set; }

        [Required]
        [JsonProperty("uiUnit")]
        [JsonConverter(typeof(UnitsEnumConverter))]
        public virtual Unit? UIUnit {
            // Until a UI unit has been stored, reads return Unit. For example, with Unit = U and
            // nothing set, UIUnit reads U, and it keeps tracking any later change to Unit.
            get { return uiUnit ?? Unit; }
            // Assigning null stores the current Unit rather than null. After that the UI unit is
            // fixed, and a later change to Unit no longer changes what UIUnit returns.
            set { uiUnit = value ?? Unit; }
        }

        [JsonProperty("cutType")]
        [JsonConverter(typeof(CutTypeEnumConverter))]
        [Required]
        public virtual CutType CutType { get; set; }

        [JsonProperty("decoration")]
        [Required]
        public virtual Decoration Decoration { get; set; }

        [JsonProperty("protect")]
        public virtual bool Protect { get; set; }
        [JsonProperty("password")]
        public virtual string Password { get; set; }
        [JsonProperty("gap")]
        public virtual float Gap { get; set; }

        [Required]
        [JsonProperty("system")]
        public virtual bool System { get; set; }

        [JsonProperty("dynamicHeight")]
        public virtual bool DynamicHeight { get; set; }


        [JsonProperty("textOrientation")]
        public virtual int TextOrientation { get; set; }

        [JsonProperty("rotationAngle")]
        public virtual int RotationAngle { get; set; }

        [MaxLength]
        [JsonProperty("waterMark")]
        public virtual string WaterMark { get; set; }
        public virtual string WaterMarkImgName { get; set; }

        [JsonProperty("template")]
        public virtual bool Template { get; set; }

        [JsonProperty("originalFormatName")]
        public virtual string OriginalFormatName { get; set; }

        [JsonProperty("templateLabel")]
        [MaxLength]
        public virtual string TemplateLabel { get; set; }

        [JsonProperty("templatePassword")]
        public virtual string TemplatePassword { get; set; }

        /// <summary>
        /// The template images are excluded from JSON, so they are not carried in this object's
        /// JSON form, unlike TemplateDocument and TemplateLabel.
        /// </summary>
        [JsonIgnore]
        public virtual IList<TemplateImage> TemplateImages { get; set; }

        [MaxLength]
        [JsonProperty("templateDocument")]
        public virtual string TemplateDocument { get; set; }

        [JsonProperty("wireMode")]
        public virtual bool WireMode { get; set; }

        [JsonProperty("modified")]
        public virtual bool IsModified { get; set; }

        [JsonProperty("twoSidedPreferences")]
        public virtual TwoSidedPreferences TwoSidedPreferences { get; set; }
    }

    /// <summary>
    /// TemplateImage pairs an image identifier with its raw byte content, stored as its own
    /// persistent entity.
    /// </summary>
    [Serializable]
    public class TemplateImage : PersistentEntity {
        public virtual string ImageId { get; set; }

        public virtual byte[] Content { get; set; }
    }
}
