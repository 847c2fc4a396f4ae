using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.Properties;
using FluentNHibernate.Conventions;

namespace BrilaRix.CommonUtils
{
    public class FontUtil
    {
        private static FontUtil instance = new FontUtil();

        public static FontUtil Instance()
        {            
            return instance;
        }

        private FontUtil() { }

        public List<string> GetSystemFormats()
        {            
            // Enumerates installed families on every call, so IsAvailable is not cached.
            var fonts = new System.Drawing.Text.InstalledFontCollection().Families;            
            return fonts.Select(font => font.Name).ToList<string>();
        }                

        public bool IsAvailable(string fontName)
        {
            var fonts = GetSystemFormats();

            // Name match is exact and case sensitive.
            return !fonts.IsEmpty() && fonts.Contains(fontName);
        }

        public Font GetEsmDefaultFont()
        {                        
                return new Font()
                {
                    Name = Settings.Default.DefaultFontName,
                    Size = (float)Settings.Default.DefaultFontSize,
                    Color = Settings.Default.DefaultFontColor,                    
                    Background = Settings.Default.DefaultFontBackground,
                    Bold = Settings.Default.DefaultFontBold,
                    Underline = Settings.Default.DefaultFontUnderline,
                    Italics = Settings.Default.DefaultFontItalics,
                    Uppercase = Settings.Default.DefaultFontUppercase
                };            
        }
    }
}
