/*
 * Maps one label element of the labels section, with its ids and content entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("label")]
    public  class Label
    {
        [XmlAttribute("id")]
        public int Id { get; set; }
        [XmlAttribute("range-id")]
        public int RangeId { get; set; }
        [XmlAttribute("slave")]
        public int Slave { get; set; }
        [XmlAttribute("back-label")]
        public int BackLabel { get; set; }
        /// <summary>
        /// Content elements repeat directly inside label, with no wrapper.
        /// </summary>
        [XmlElement("content")]
        public List<Content> Content { get; set; }
    }
}
