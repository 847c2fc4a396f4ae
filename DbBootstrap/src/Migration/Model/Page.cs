using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    /// <summary>
    /// Maps the page child of a format element: page size, four margins and color.
    /// </summary>
    [XmlType("page")]
    public  class Page
    {
        /// <summary>
        /// All dimensions are floats, and a missing attribute leaves 0 rather than failing.
        /// </summary>
        [XmlAttribute("width")]
        public float Width { get; set; }
        [XmlAttribute("height")]
        public float Height { get; set; }
        [XmlAttribute("top-margin")]
        public float TopMargin { get; set; }
        [XmlAttribute("left-margin")]
        public float LeftMargin { get; set; }
        [XmlAttribute("right-margin")]
        public float RightMargin { get; set; }
        [XmlAttribute("bottom-margin")]
        public float BottomMargin { get; set; }
        [XmlAttribute("color")]
        public int Color { get; set; }
    }
}
