/*
 * Maps one entry of the fonts list. It also maps the barcodefont element inside a barcode item.
 */
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("font")]
    public  class Font
    {
        [XmlAttribute("id")]
        public int Id { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("color")]
        public int Color { get; set; }
        [XmlAttribute("height")]
        public int Height { get; set; }
        /// <summary>
        /// ptsize is read as a float, while height and the style flags are integers; a non-numeric
        /// value fails deserialization.
        /// </summary>
        [XmlAttribute("ptsize")]
        public float Ptsize { get; set; }
        [XmlAttribute("strikeout")]
        public int Strikeout { get; set; }
        [XmlAttribute("underline")]
        public int Underline { get; set; }
        [XmlAttribute("italic")]
        public int Italic { get; set; }
        [XmlAttribute("pitch")]
        public int Pitch { get; set; }
        [XmlAttribute("weight")]
        public int Weight { get; set; }
    }
}
