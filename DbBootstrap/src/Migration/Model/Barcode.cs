/*
 * Maps one barcodeitem element of the migration file, including its nested barcodefont element.
 * XmlSerializer fills each property from the attribute named in its tag. A numeric attribute that
 * does not parse fails deserialization, and an absent one stays 0 or null.
 */
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("barcodeitem")]
    public  class Barcode
    {
        [XmlAttribute("barCodeId")]
        public int Id { get; set; }
        [XmlAttribute("symbologyId")]
        public int SymbologyId { get; set; }
        [XmlAttribute("dataSource")]
        public int DataSource { get; set; }
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlAttribute("suppCode")]
        public string SuppCode { get; set; }
        [XmlAttribute("suffix")]
        public string Suffix { get; set; }
        [XmlAttribute("prefix")]
        public string Prefix { get; set; }
        [XmlAttribute("suppSymbology")]
        public int SuppSymbology { get; set; }
        [XmlAttribute("checksumType")]
        public int ChecksumType { get; set; }
        [XmlAttribute("pdfSecurity")]
        public int PdfSecurity { get; set; }
        /// <summary>
        /// Floats are read in invariant culture, so values use a dot as the decimal separator, as
        /// in 0.5.
        /// </summary>
        [XmlAttribute("barWidth")]
        public float BarWidth { get; set; }
        [XmlAttribute("barHeight")]
        public float BarHeight { get; set; }
        [XmlAttribute("wideNarrowRatio")]
        public int WideNarrowRatio { get; set; }
        [XmlAttribute("humanReadable")]
        public int HumanReadable { get; set; }
        [XmlAttribute("position")]
        public float Position { get; set; }
        [XmlAttribute("alignment")]
        public int Alignment { get; set; }
        [XmlAttribute("seriesId")]
        public int SeriesId { get; set; }
        /// <summary>
        /// The barcodefont child reuses the Font type, so it carries the same attributes as a font
        /// element.
        /// </summary>
        [XmlElement("barcodefont")]
        public Font Font { get; set; }
    }
}
