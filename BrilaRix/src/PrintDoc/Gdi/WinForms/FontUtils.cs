/*
 * Turns a FontInfo into a System.Drawing Font. The family comes from the font name, and the style
 * and weight strings are mapped to FontStyle flags and combined. A single instance is created in
 * the static constructor and handed out by GetInstance.
 */
using System;
using System.Drawing;
using log4net;

namespace BrilaRix.PrintDoc.Gdi.WinForms
{
    using Font = System.Drawing.Font;

    public class FontUtils
    {
        protected static FontUtils Instance;
        private static readonly ILog AnotarLogger = LogManager.GetLogger(typeof(FontUtils));

        public static FontUtils GetInstance()
        {
            return Instance;
        }

        static FontUtils()
        {
            Instance = new FontUtils();
        }

        private FontUtils()
        {
        }

        public Font GetFont(FontInfo fontInfo)
        {
            FontFamily fontFamily;
            
            try
            {
                // Any exception from the FontFamily constructor, such as one for an unknown name,
                // falls back to Arial.
                fontFamily = new FontFamily(fontInfo.FontName);
            }
            catch(Exception)
            {
                fontFamily = new FontFamily("Arial");
            }
            
            FontStyle fontStyle = GetFontStyle(fontInfo.FontStyle);
            FontStyle? fontWeight = GetFontWeight(fontInfo.FontWeight);
            
            if (fontWeight != null)
            {
                // Weight can only add Bold: style "oblique" with weight "700" gives Italic | Bold.
                fontStyle = fontStyle | fontWeight.Value;
            }

            // GraphicsUnit.World makes FontSize follow the target's world transform rather than a
            // fixed point size.
            return new Font(fontFamily, fontInfo.FontSize, fontStyle, GraphicsUnit.World);
        }

        public FontStyle GetFontStyle(string style)
        {
            FontStyle fontStyle = FontStyle.Regular;
            AnotarLogger.DebugFormat("GetFontStyle: requsted style -> {0}", style);

            // "italic" and "oblique" both give Italic; "normal", null and any other value stay
            // Regular.
            switch (style)
            {
                case "italic":
                    fontStyle = FontStyle.Italic;
                    break;
                case "oblique":
                    fontStyle = FontStyle.Italic;
                    break;
                case "normal":
                    fontStyle = FontStyle.Regular;
                    break;
                default:
                    AnotarLogger.DebugFormat("createTypeFace: Unknown style {0}. Will be used 'normal'", style);
                    break;
            }

            return fontStyle;
        }

        public FontStyle? GetFontWeight(string style)
        {
            FontStyle? fontWeight = default(FontStyle?);

            AnotarLogger.DebugFormat("GetFontWeight: requested weight -> {0}", style);

            // Only "bold", "bolder" and "600" through "900" map to Bold. "normal", lower numbers
            // and unknown values return null, which leaves the style unchanged.
            switch (style)
            {
                case "bold":
                    fontWeight = FontStyle.Bold;
                    break;

                case "bolder":
                    fontWeight = FontStyle.Bold;
                    break;

                case "600":
                    fontWeight = FontStyle.Bold;
                    break;

                case "700":
                    fontWeight = FontStyle.Bold;
                    break;

                case "800":
                    fontWeight = FontStyle.Bold;
                    break;

                case "900":
                    fontWeight = FontStyle.Bold;
                    break;

                case "normal":
                    break;
            }

            return fontWeight;
        }
    }
}
