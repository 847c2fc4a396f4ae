/*
 * Maps one zone element inside a format's zones list.
 */
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("zone")]
    public  class Zone
    {
        /// <summary>
        /// Every attribute is kept as a string, so no value here can fail to parse.
        /// </summary>
        [XmlAttribute("divider")]
        public string Divider { get; set; }
        [XmlAttribute("line")]
        public string Line { get; set; }
        [XmlAttribute("locked")]
        public string Locked { get; set; }
        [XmlAttribute("header")]
        public string Header { get; set; }
        [XmlAttribute("image")]
        public string Image { get; set; }
    }
}
