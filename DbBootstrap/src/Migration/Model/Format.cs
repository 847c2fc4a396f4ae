/*
 * Describes one label format. Identity and settings come as attributes, and layout details come as
 * child elements. The page, label and font children map onto Page, LabelFormat and FontFormat by
 * the element names given here, and zones arrive as a wrapped list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("format")]
    public class Format
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("key")]
        public string Key { get; set; }
        [XmlAttribute("lock-password")]
        public string LockPassword { get; set; }
        [XmlAttribute("locked")]
        public string Locked { get; set; }
        [XmlAttribute("standard-format")]
        public string StandardFormat { get; set; }
        /// <summary>
        /// The gap-value attribute goes into Gap and must parse as a float.
        /// </summary>
        [XmlAttribute("gap-value")]
        public float Gap { get; set; }
        [XmlAttribute("use-label-height")]
        public string UseLabelHeight { get; set; }
        [XmlAttribute("author")]
        public string Author { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }
        [XmlElement("password")]
        public string Password { get; set; }
        [XmlElement("cuttype")]
        public string CutType { get; set; }
        [XmlElement("printertype")]
        public string PrinterType { get; set; }
        [XmlElement("units")]
        public string Units { get; set; }
        /// <summary>
        /// Rows and columns are integer elements that stay 0 when absent.
        /// </summary>
        [XmlElement("rows")]
        public int Rows { get; set; }
        [XmlElement("columns")]
        public int Columns { get; set; }
        [XmlElement("page")]
        public Page Page { get; set; }
        [XmlElement("label")]
        public LabelFormat Label { get; set; }
        [XmlElement("font")]
        public FontFormat Font { get; set; }
        /// <summary>
        /// Zones sit inside a zones element, with each item named zone.
        /// </summary>
        [XmlArray("zones")]
        [XmlArrayItem("zone")]
        public List<Zone> Zones { get; set; }
        [XmlElement("watermark")]
        public string WaterMark { get; set; }
    }
}
