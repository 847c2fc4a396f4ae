/*
 * Node types that LegacyLabelContent builds when it parses a legacy content string. They cover
 * markers for end of text, line return and flag, runs of text in one font, image and barcode
 * references that carry a font id, and series that hold nested items.
 */
using System.Collections.Generic;

namespace BrilaRix.Runtime.Legacy.Converters.Model
{
    public abstract class LabelContentItem {}

    public class EotContentItem : LabelContentItem {}

    public class RetContentItem : LabelContentItem {}

    public class TextContentItem : LabelContentItem
    {
        public string Text { get; set; }
        public int FontId { get; set; }
    }

    public class SeriesContentItem : LabelContentItem
    {
        public int SeriesId { get; set; }
        /// <summary>
        /// Filled by recursively parsing the text between a series' opening and closing tags.
        /// </summary>
        public List<LabelContentItem> InnerItems { get; set; }
    }

    public class ImageContentItem : LabelContentItem
    {
        public int ImageId { get; set; }
        public int FontId { get; set; }
    }

    public class FlagContentItem : LabelContentItem { }

    public class BarcodeContentItem : LabelContentItem
    {
        public int BarcodeId { get; set; }
        public int FontId { get; set; }
    }
}
