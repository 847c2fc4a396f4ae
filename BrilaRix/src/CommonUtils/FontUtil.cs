/*
 * Lists the names of the font families installed on the machine, tests a font name against that
 * list, and builds a default Font from the application settings. One instance is created eagerly
 * and shared through Instance, and the private constructor keeps callers from making others.
 */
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
            // An empty font list gives false, the same as a name that is not found.
            var fonts = GetSystemFormats();

            // Name match is exact and case sensitive.
            return !fonts.IsEmpty() && fonts.Contains(fontName);
        }

        public Font GetEsmDefaultFont()
        {                        
                // A new Font is built on each call, so a caller may change it without touching
                // other callers' copies; DefaultFontSize is cast to float for Size.
                return new Font()
                {
                    Name = Properties.Settings.Default.DefaultFontName,
                    Size = (float)Properties.Settings.Default.DefaultFontSize,
                    Color = Properties.Settings.Default.DefaultFontColor,                    
                    Background = Properties.Settings.Default.DefaultFontBackground,
                    Bold = Properties.Settings.Default.DefaultFontBold,
                    Underline = Properties.Settings.Default.DefaultFontUnderline,
                    Italics = Properties.Settings.Default.DefaultFontItalics,
                    Uppercase = Properties.Settings.Default.DefaultFontUppercase
                };            
        }
    }
}
