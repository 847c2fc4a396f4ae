/*
 * Maps one entry of the images list: its id, file name and integer type.
 */
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("image")]
    public  class Image
    {
        [XmlAttribute("id")]
        public int Id { get; set; }
        [XmlAttribute("filename")]
        public string FileName { get; set; }
        [XmlAttribute("type")] 
        public int Type { get; set; }
    }
}
