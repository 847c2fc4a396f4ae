// Stand-in for CefSharp's start-up (Cef, CefSharp.Wpf.CefSettings, CefCustomScheme; CefSharp, the
// embedded Chromium browser; this is not the real library, and no Chromium is started). Only the
// members 004's App calls: the settings collect the program's own URL schemes, each with the
// factory that answers its requests, and Cef.Initialize takes them once per process.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>A URL scheme of the program's own (such as document://) and the factory that answers it.</summary>
    public class CefCustomScheme
    {
        public string SchemeName { get; set; }

        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public static class Cef
    {
        private static Wpf.CefSettings _settings;

        /// <summary>
        /// Starts the browser engine with the settings; false when it was already started. A
        /// scheme needs a name and a factory.
        /// </summary>
        public static bool Initialize(Wpf.CefSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            foreach (CefCustomScheme scheme in settings.CefCustomSchemes)
            {
                if (string.IsNullOrEmpty(scheme.SchemeName) || scheme.SchemeHandlerFactory == null)
                    throw new ArgumentException("A custom scheme needs a name and a handler factory.", nameof(settings));
            }
            if (_settings != null)
                return false;
            _settings = settings;
            return true;
        }
    }
}

namespace CefSharp.Wpf
{
    public class CefSettings
    {
        private readonly List<CefCustomScheme> _schemes = new List<CefCustomScheme>();

        public IEnumerable<CefCustomScheme> CefCustomSchemes => _schemes;

        public void RegisterScheme(CefCustomScheme scheme)
        {
            _schemes.Add(scheme ?? throw new ArgumentNullException(nameof(scheme)));
        }
    }
}
