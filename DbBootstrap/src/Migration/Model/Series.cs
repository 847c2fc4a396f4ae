/*
 * Maps one seriesItem entry of the series list. XmlSerializer fills each property from the
 * attribute named in its tag.
 */
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("seriesItem")]
    public  class Series
    {
        [XmlAttribute("id")]
        public int Id { get; set; }
        [XmlAttribute("asc")]
        public int Asc { get; set; }
        [XmlAttribute("base")]
        public int Base { get; set; }
        [XmlAttribute("copies")]
        public int Copies { get; set; }
        [XmlAttribute("grouped")]
        public int Grouped { get; set; }
        /// <summary>
        /// Start and stop stay strings, so any text is accepted, while step must parse as an
        /// integer.
        /// </summary>
        [XmlAttribute("start")]
        public string Start { get; set; }
        [XmlAttribute("stop")]
        public string Stop { get; set; }
        [XmlAttribute("step")]
        public int Step { get; set; }
        [XmlAttribute("prefix")]
        public string Prefix { get; set; }
        [XmlAttribute("suffix")]
        public string Suffix { get; set; }
        [XmlAttribute("isbarcode")]
        public int IsBarcode { get; set; }
        /// <summary>
        /// The same range-id attribute name also appears on label elements.
        /// </summary>
        [XmlAttribute("range-id")]
        public int RangeId { get; set; }
     }
}
