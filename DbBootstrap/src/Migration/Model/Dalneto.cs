/*
 * Root type of the migration file, read by its own XmlSerializer. It gathers the version, formats,
 * fonts, labels, images, series and barcodes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    [XmlType("dalneto")]
    public class Dalneto
    {
        [XmlElement("version")]
        public string Version { get; set; }
        /// <summary>
        /// Formats are repeated format elements directly under the root. Fonts, images, series and
        /// barcodes each sit inside a wrapping element with named items.
        /// </summary>
        [XmlElement("format")]
        public List<Format> Formats { get; set; }
        [XmlArray("fonts")]
        [XmlArrayItem("font")]
        public List<Font> Fonts { get; set; }
        [XmlElement("labels")]
        public Labels Labels { get; set; }
        [XmlArray("images")]
        [XmlArrayItem("image")]
        public List<Image> Images { get; set; }
        [XmlArray("series")]
        [XmlArrayItem("seriesItem")]
        public List<Series> Series { get; set; }
        [XmlArray("barcodes")]
        [XmlArrayItem("barcodeitem")]
        public List<Barcode> Barcodes { get; set; }
    }


}
