/*
 * Maps an XML document of label formats and their resources onto plain classes for XmlSerializer.
 * Dalneto ties the parts together: it holds the version string, a list of formats, a font list, a
 * Labels block, images, series and barcodes. Each Format nests page, label and font settings plus
 * a list of zones, and each Label holds content entries that carry a zone-id. The classes only
 * carry data, and element and attribute names come from the Xml attributes rather than the
 * property names. Renaming a property leaves the mapping unchanged, while editing an attribute
 * string changes what is read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DbBootstrap.Migration.Model
{
    /// <summary>
    /// One entry of the barcodes list. Symbology, checksum type, alignment, human-readable mode and
    /// similar settings stay raw ints, and its font is read from a nested barcodefont element using
    /// the same Font class as the fonts list.
    /// </summary>
    [XmlType("barcodeitem")]
    public class Barcode
    {
        [XmlAttribute("barCodeId")]
        public int Id { get; set; }

        [XmlAttribute("symbologyId")]
        public int SymbologyId { get; set; }

        [XmlAttribute("dataSource")]
        public int DataSource { get; set; }

        [XmlAttribute("code")]
        public string Code { get; set; }

        [XmlAttribute("suppCode")]
        public string SuppCode { get; set; }

        [XmlAttribute("suffix")]
        public string Suffix { get; set; }

        [XmlAttribute("prefix")]
        public string Prefix { get; set; }

        [XmlAttribute("suppSymbology")]
        public int SuppSymbology { get; set; }

        [XmlAttribute("checksumType")]
        public int ChecksumType { get; set; }

        [XmlAttribute("pdfSecurity")]
        public int PdfSecurity { get; set; }

        [XmlAttribute("barWidth")]
        public float BarWidth { get; set; }

        [XmlAttribute("barHeight")]
        public float BarHeight { get; set; }

        [XmlAttribute("wideNarrowRatio")]
        public int WideNarrowRatio { get; set; }

        [XmlAttribute("humanReadable")]
        public int HumanReadable { get; set; }

        [XmlAttribute("position")]
        public float Position { get; set; }

        [XmlAttribute("alignment")]
        public int Alignment { get; set; }

        /// <summary>
        /// A child element, not an attribute, so when barcodefont is missing, Font keeps its
        /// default of null.
        /// </summary>
        [XmlElement("barcodefont")]
        public Font Font { get; set; }

        [XmlAttribute("seriesId")]
        public int SeriesId { get; set; }
    }

    /// <summary>
    /// One piece of label content: style and alignment values are kept as raw strings, and the
    /// element's own text becomes Value.
    /// </summary>
    [XmlType("content")]
    public class Content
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
        /// XmlText takes the element's character data, so the content sits between the tags rather
        /// than in an attribute.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Used for entries of the fonts list and for a barcode's barcodefont. Strikeout, underline and
    /// italic are ints, so XmlSerializer rejects text such as true or false there.
    /// </summary>
    [XmlType("font")]
    public class Font
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("color")]
        public int Color { get; set; }

        [XmlAttribute("height")]
        public int Height { get; set; }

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

    /// <summary>
    /// Font settings of a format. Uppercase is a bool, which XmlSerializer reads only from true,
    /// false, 1 or 0 and fails on any other text.
    /// </summary>
    [XmlType("font-format")]
    public class FontFormat
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("style")]
        public string Style { get; set; }

        [XmlAttribute("point-size")]
        public float PointSize { get; set; }

        [XmlAttribute("color")]
        public int Color { get; set; }

        [XmlAttribute("uppercase")]
        public bool Uppercase { get; set; }
    }

    /// <summary>
    /// A full format definition: description, password, cut and printer type, units, rows and
    /// columns are child elements, and the rest are attributes. Rows, Columns and Gap are numeric,
    /// so non-numeric text there makes deserialization throw.
    /// </summary>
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
        /// Expects a zones wrapper element whose children are zone elements, read in document
        /// order.
        /// </summary>
        [XmlArray("zones"), XmlArrayItem("zone")]
        public List<Zone> Zones { get; set; }

        [XmlElement("watermark")]
        public string WaterMark { get; set; }
    }

    [XmlType("image")]
    public class Image
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("filename")]
        public string FileName { get; set; }

        [XmlAttribute("type")]
        public int Type { get; set; }
    }

    [XmlType("label")]
    public class Label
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
        /// A plain XmlElement list, so content elements sit directly inside label without a
        /// wrapper.
        /// </summary>
        [XmlElement("content")]
        public List<Content> Content { get; set; }
    }

    /// <summary>
    /// Size and color of a single label. Attribute names are matched exactly as written, so the XML
    /// must use repeat-with and corner-widt for RepeatWidth and CornerWidth to be filled.
    /// </summary>
    [XmlType("label-format")]
    public class LabelFormat
    {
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

    /// <summary>
    /// Holds three int settings stored as fm, fmorientation and fmstyle, plus the label entries as
    /// direct label children.
    /// </summary>
    [XmlType("labels")]
    public class Labels
    {
        [XmlAttribute("fm")]
        public int FlagMode { get; set; }

        [XmlAttribute("fmorientation")]
        public int FlagOrientation { get; set; }

        [XmlAttribute("fmstyle")]
        public int FlagStyle { get; set; }

        [XmlElement("label")]
        public List<Label> LabelsList { get; set; }
    }

    [XmlType("page")]
    public class Page
    {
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

    /// <summary>
    /// Formats and Labels are read from child elements directly under dalneto. Fonts, images,
    /// series and barcodes each come from a wrapper element whose item names are fixed by
    /// XmlArrayItem.
    /// </summary>
    [XmlType("dalneto")]
    public class Dalneto
    {
        [XmlElement("version")]
        public string Version { get; set; }

        [XmlElement("format")]
        public List<Format> Formats { get; set; }

        [XmlArray("fonts"), XmlArrayItem("font")]
        public List<Font> Fonts { get; set; }

        [XmlElement("labels")]
        public Labels Labels { get; set; }

        [XmlArray("images"), XmlArrayItem("image")]
        public List<Image> Images { get; set; }

        [XmlArray("series"), XmlArrayItem("seriesItem")]
        public List<Series> Series { get; set; }

        [XmlArray("barcodes"), XmlArrayItem("barcodeitem")]
        public List<Barcode> Barcodes { get; set; }
    }

    /// <summary>
    /// One series entry. Start, Stop, Prefix and Suffix are strings while Base, Step, Copies and
    /// the other settings are ints, so only the numeric ones can fail to parse.
    /// </summary>
    [XmlType("seriesItem")]
    public class Series
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("asc")]
        public int Asc { get; set; }

        [XmlAttribute("base")]
        public int Base { get; set; }

        [XmlAttribute("copies")]
        public int Copies { get; set; }

        [XmlAttribute("grouped")]
        public int Grouped { get; set; }

        [XmlAttribute("start")]
        public string Start { get; set; }

        [XmlAttribute("stop")]
        public string Stop { get; set; }

        [XmlAttribute("step")]
        public int Step { get; set; }

        [XmlAttribute("prefix")]
        public string Prefix { get; set; }

        [XmlAttribute("suffix")]
        public string Suffix { get; set; }

        [XmlAttribute("isbarcode")]
        public int IsBarcode { get; set; }

        [XmlAttribute("range-id")]
        public int RangeId { get; set; }
    }

    /// <summary>
    /// Every zone attribute is a string, so deserialization accepts any text for them.
    /// </summary>
    [XmlType("zone")]
    public class Zone
    {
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
