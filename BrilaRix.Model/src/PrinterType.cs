using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using BrilaRix.Model.DB;

namespace BrilaRix.Model
{
    /// <summary>
    /// printer type
    /// </summary>
    [Serializable]
    public class PrinterType : PersistentEntity
    {
        /// <summary>
        /// Dot Matrix
        /// </summary>
        public const string TypeDotMatrix = "Dot Matrix";
        /// <summary>
        /// Laser/Inkjet
        /// </summary>
        public const string TypeLaserInkjet = "Laser/Inkjet";
        /// <summary>
        /// Thermal printer
        /// </summary>
        public const string TypeThermal = "Thermal";
        /// <summary>
        /// Thermal printer
        /// </summary>
        public const string TypeThermalContinuousTape = "Thermal (Continuous Tape)";
        /// <summary>
        /// Thermal printer
        /// </summary>
        public const string TypePes197Pes197E = "PES 197 / PES 197E";
		/// <summary>
		/// Thermal printer
		/// </summary>
		public const string TypePes400 = "PES 400";
		/// <summary>
		/// Thermal printer
		/// </summary>
		public const string TypePortableThermal = "Portable Thermal";
        /// <summary>
        /// Thermal printer
        /// </summary>
        public const string TypeTwoSidedThermal = "Two-Sided Thermal Printer";

        /// <summary>
        /// MP100 printer.
        /// </summary>
        public const string TypeMP100 = "MP100";
        /// <summary>
        /// MP200 printer.
        /// </summary>
        public const string TypeMP200 = "MP200";
        /// <summary>
        /// MP300 printer.
        /// </summary>
        public const string TypeMP300 = "MP300";

        /// <summary>
        /// ColorWorks C3500 printer.
        /// </summary>
        public const string TypeColorWorksC3500 = "ColorWorks C3500";
        /// <summary>
        /// ColorWorks C6500 printer.
        /// </summary>
        public const string TypeColorWorksC6500 = "ColorWorks C6500";
        /// <summary>
        /// EB digital printer: prints without the print dialog.
        /// </summary>
        public const string EBDIGITAL_PRINTER = "EB Digital Printer";

        /// <summary>
        /// type name
        /// </summary>
        [DB.Index("NameIndex", true)]
        [JsonProperty("name")]
        [XmlElement("name")]
        public virtual string Name { get; set; }

        /// <summary>
        /// Group to be used when applying printer disabled actions on project load.
        /// </summary>
        [JsonProperty("printerGroup")]
        [XmlElement("printerGroup")]
        public virtual string PrinterGroup { get; set; }

        /// <summary>
        /// printer paper size (max page size is not same with min page size)
        /// </summary>
        [JsonProperty("maxPageSize")]
        [XmlElement("maxPageSize")]
        public virtual Size MaxPageSize { get; set; }

        /// <summary>
        /// printer paper size (max page size is not same with min page size)
        /// </summary>
        [XmlElement("minPageSize")]
        [JsonProperty("minPageSize")]
        public virtual Size MinPageSize { get; set; }

        /// <summary>
        /// System printer type or not
        /// </summary>
        [JsonProperty("system")]
        [Required]
        public virtual bool System { get; set; }

        /// <summary>
        /// Support continuous printing or not
        /// </summary>
        [JsonProperty("continuousPrint")]
        public virtual bool ContinuousPrint { get; set; }

        /// <summary>
        /// Disabled actions provided by printer
        /// </summary>
        [JsonProperty("disabledActions")]
        [XmlElement("disabledActions")]
        public virtual string DisabledActions { get; set; }

        /// <summary>
        /// support two-sided print or not
        /// </summary>
        [JsonProperty("twoSidedPrint")]
        public virtual bool TwoSidedPrint { get; set; }

        /// <summary>
        /// Image of printer icon
        /// </summary>
        [MaxLength]
        public virtual string Icon { get; set; }

        /// <summary>
        /// Icon Name
        /// </summary>
        [JsonProperty("iconName")]
        [Required]
        public virtual string IconName { get; set; }

        /// <summary>
        /// Whether this printer type needs the white gap or blank label to be initialized.
        /// </summary>
        [JsonProperty("isGapInitialized")]
        public virtual bool IsGapInitialized
        {
            get
            {
                return string.Equals(Name, TypePortableThermal)
				    || string.Equals(Name, TypeThermal)
				    || string.Equals(Name, TypeTwoSidedThermal)
				    || string.Equals(Name, TypeThermalContinuousTape)
				    || ContinuousPrint;
            }
            set{}
        }

        /// <summary>
        /// Name for associating to different printer alias.
        /// </summary>
        [JsonProperty("alias")]
        [XmlElement("alias")]
        public virtual string Alias
        {
            get
            {
                return string.Equals(Name, TypePortableThermal) ? "LS8" : Name;
            }
            set{}
        }

        #region Overrides of Object

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
#if DEBUG
            var result = $"Id:{Id}\nName:{Name}\nAlias:{Alias}\n";
            if (IsGapInitialized)
            {
                result += "IsGapInitialized:Yes\n";
            }

            var size = MaxPageSize;
            if (size != null)
            {
                result += string.Format("MaxPageSize:width-{0}mm, height-{1}mm\n", size.Width, size.Height);
            }
            size = MinPageSize;
            if (size != null)
            {
                result += string.Format("MinPageSize:width-{0}mm, height-{1}mm\n", size.Width, size.Height);
            }
            return result;
#endif
            return null;
        }

        #endregion

        #region Equality members

        /// <summary>
        /// Check the object is equal to current object or not
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        protected bool Equals(PrinterType other)
        {
            return string.Equals(Name, other.Name);
        }

        /// <summary>
        /// Check the object is equal to current object or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((PrinterType)obj);
        }

        /// <summary>
        /// Get hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return Name != null ? Name.GetHashCode() : 0;
        }

        #endregion
    }
}
