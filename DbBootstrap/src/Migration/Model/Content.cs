/*
 * Maps one content element of a label, with attributes for its zone, alignment and rotation.
 */
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("content")]
    public  class Content
    {
        [XmlAttribute("zone-id")]
        public int ZoneId { get; set; }
        [XmlAttribute("st")]
        public int St { get; set; }
        [XmlAttribute("wm")]
        public string Wm { get; set; }
        [XmlAttribute("ha")]
        public string HorizontalAlign { get; set; }
        [XmlAttribute("va")]
        public string VerticalAlign { get; set; }
        [XmlAttribute("rot")]
        public string RotationAngle { get; set; }
        /// <summary>
        /// Takes the element's text body rather than an attribute.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
