// Stand-in for CefSharp's IWebBrowser (CefSharp, the embedded Chromium browser; this is not the
// real library). Only the members 004's code calls. Scripts are instance members, so callers
// reach them without importing the CefSharp namespace. No WPF type appears here, so a class
// that is not a WPF control can implement it.
using System;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IWebBrowser : IDisposable
    {
        /// <summary>True while the browser can take scripts.</summary>
        bool IsBrowserInitialized { get; }

        /// <summary>Runs a script and answers with its result or its failure.</summary>
        Task<JavascriptResponse> EvaluateScriptAsync(string script);

        /// <summary>Runs a script without waiting for or reading a result.</summary>
        void ExecuteScriptAsync(string script);

        /// <summary>Makes a .NET object reachable from the page's scripts under the given name.</summary>
        void RegisterJsObject(string name, object objectToBind);

        void ShowDevTools();
    }
}
