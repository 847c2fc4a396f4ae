/*
 * Copies color, size, family, style, weight and decoration from a FontMetadata onto a Style, each
 * assigned directly with no conversion, through a lazily created singleton.
 */
namespace BrilaRix.Runtime.Legacy.Metadata
{
    using BrilaRix.Model;
    using BrilaRix.Runtime.Legacy.Metadata.Model;
    using BrilaRix.Runtime.Legacy.Utils;
    using System.Windows.Media;

    public class LegacyFontMetadataConverter
    {
        private static readonly object SyncRoot = new object();
        private static volatile LegacyFontMetadataConverter _instance;

        private LegacyFontMetadataConverter()
        {
        }

        public static LegacyFontMetadataConverter Instance
        {
            get
            {
                if (_instance != null) return _instance;
                lock (SyncRoot)
                {
                    if (_instance == null)
                        _instance = new LegacyFontMetadataConverter();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Overwrites the six font properties of the given style in place and returns nothing;
        /// every other Style property keeps its value.
        /// </summary>
        public void FillStyleWithFontMetadata(Style style, FontMetadata fontMetadata)
        {
            style.Color = fontMetadata.Color;
            style.FontSize = fontMetadata.Size;
            style.FontFamily = fontMetadata.Family;
            style.FontStyle = fontMetadata.Style;
            style.FontWeight = fontMetadata.Weight;
            style.TextDecoration = fontMetadata.Decoration;
        }
    }
}
