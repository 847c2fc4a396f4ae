/*
 * Turns legacy Font records into FontMetadata. It maps the numeric weight, italic, underline and
 * strikeout fields to keyword strings such as normal, bold, italic and line-through, converts the
 * color through ColorConverterUtil, and negates the point size. A lazily created singleton exposes
 * two overloads: the list overload runs each element through the single-font overload. The builder
 * keeps no state beyond that instance.
 */
namespace BrilaRix.Runtime.Legacy.Metadata
{
    using DbBootstrap.Migration.Model;
    using BrilaRix.Runtime.Legacy.Metadata.Model;
    using BrilaRix.Runtime.Legacy.Utils;
    using System.Text;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System;

    public class LegacyFontMetadataBuilder
    {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Volatile so that a thread reading a non-null value on the unlocked fast path also sees a
        /// fully constructed instance.
        /// </summary>
        private static volatile LegacyFontMetadataBuilder _instance;

        private LegacyFontMetadataBuilder()
        {
        }

        public static LegacyFontMetadataBuilder Instance
        {
            get
            {
                if (_instance != null) return _instance;
                lock (SyncRoot)
                {
                    // Checked again inside the lock because another thread may have created the
                    // instance between the first check and taking the lock.
                    if (_instance == null)
                        _instance = new LegacyFontMetadataBuilder();
                }

                return _instance;
            }
        }

        public List<FontMetadata> BuildFontMetadata(List<Font> legacy)
        {
            var result = new List<FontMetadata>();

            // Null or empty input yields an empty list rather than null.
            if (legacy != null && legacy.Any())
            {
                result.AddRange(legacy.Select(BuildFontMetadata));
            }
            return result;
        }

        public FontMetadata BuildFontMetadata(Font legacy)
        {
            // Size is the negated Ptsize, so a stored value of -12 becomes 12.
            var metadata = new FontMetadata
            {
                Id = legacy.Id,
                Style = ProcessFontStyle(legacy),
                Color = ColorConverterUtil.ConvertLegacyColor(legacy.Color),
                Decoration = ProcessFontDecoration(legacy),
                Family = legacy.Name,
                Size = -legacy.Ptsize,
                Weight = ProcessFontWeight(legacy)
            };
            return metadata;
        }

        protected string ProcessFontWeight(Font font)
        {
            const int normalWeight = 400;
            // Weights up to 400 give normal and anything higher gives bold, so 500 and 700 both
            // become bold.
            if (font.Weight <= normalWeight)
            {
                return "normal";
            }
            else
            {
                return "bold";
            }
        }

        protected string ProcessFontStyle(Font font)
        {
            const int normalItalic = 0;
            // Zero or negative Italic values give normal; any positive value gives italic.
            if (font.Italic <= normalItalic)
            {
                return "normal";
            }
            else
            {
                return "italic";
            }
        }

        protected string ProcessFontDecoration(Font font)
        {
            // Underline counts for any positive value, but strikeout only for exactly 1, so a
            // Strikeout of 2 adds no line-through.
            string hasUnderline = font.Underline > 0 ? "underline" : null;
            string hasLineTrough = font.Strikeout == 1 ? "line-through" : null;

            var stb = new StringBuilder();
            if (!String.IsNullOrEmpty(hasUnderline))
            {
                stb.Append(hasUnderline);
            }

            if (!String.IsNullOrEmpty(hasLineTrough))
            {
                if (stb.Length > 0)
                {
                    stb.Append(" ");
                }

                stb.Append(hasLineTrough);
            }

            // With both flags the result is "underline line-through"; with neither it is "none".
            if (stb.Length == 0)
            {
                stb.Append("none");
            }

            return stb.ToString();
        }
    }
}
