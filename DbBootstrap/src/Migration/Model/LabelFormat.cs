/*
 * Maps the label child of a format element: label size, repeat spacing, corner size and color.
 */
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("label-format")]
    public  class LabelFormat
    {
        /// <summary>
        /// Sizes are floats read in invariant culture, and each property reads only the exact
        /// attribute name in its tag.
        /// </summary>
        [XmlAttribute("width")]
        public float Width { get; set; }
        [XmlAttribute("height")]
        public float Height { get; set; }
        [XmlAttribute("repeat-with")]
        public float RepeatWidth { get; set; }
        [XmlAttribute("repeat-height")]
        public float RepeatHeight { get; set; }
        [XmlAttribute("corner-widt")]
        public float CornerWidth { get; set; }
        [XmlAttribute("corner-height")]
        public float CornerHeight { get; set; }
        [XmlAttribute("color")]
        public int Color { get; set; }
    }
}
