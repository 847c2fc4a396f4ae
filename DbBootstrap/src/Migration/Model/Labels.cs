/*
 * Maps the labels section: three integer attributes plus the list of labels.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("labels")]
    public  class Labels
    {
        [XmlAttribute("fm")]
        public int FlagMode { get; set; }
        [XmlAttribute("fmorientation")]
        public int FlagOrientation { get; set; }
        [XmlAttribute("fmstyle")]
        public int FlagStyle { get; set; }

        /// <summary>
        /// Labels appear as repeated label elements directly under labels.
        /// </summary>
        [XmlElement("label")]
        public List<Label> LabelsList { get; set; }
    }
}
