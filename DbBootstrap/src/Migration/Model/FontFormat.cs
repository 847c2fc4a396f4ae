/*
 * Maps the font child of a format element. The element name comes from Format's XmlElement, not
 * from this XmlType.
 */
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("font-format")]
    public  class FontFormat
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("style")]
        public string Style { get; set; }
        [XmlAttribute("point-size")]
        public int PointSize { get; set; }
        [XmlAttribute("color")]
        public int Color { get; set; }
        /// <summary>
        /// Follows xs:boolean, so true, false, 1 and 0 are accepted.
        /// </summary>
        [XmlAttribute("uppercase")]
        public bool Uppercase { get; set; }
    }
}
