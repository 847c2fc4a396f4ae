// Stand-in for the DevExpress WPF theme calls (DevExpress.Xpf.Core.Theme, ApplicationThemeHelper,
// ThemeManager): themes are registered and chosen by name; with no theme assemblies here, the
// controls keep the plain WPF look.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Xpf.Core
{
    public class Theme
    {
        private static readonly List<Theme> _themes = new List<Theme>();

        public Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string AssemblyName { get; set; }

        public static Theme FindTheme(string name)
        {
            return _themes.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static void RegisterTheme(Theme theme)
        {
            _themes.Add(theme);
        }
    }

    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get; set; }
    }

    public static class ThemeManager
    {
        public static bool EnableDefaultThemeLoading { get; set; } = true;
    }
}
