// Stand-in for CefSharp.Wpf.IWpfWebBrowser (CefSharp, the embedded Chromium browser; this is not
// the real library): the browser as the WPF view models hold it. Only the members 004's code
// calls beyond IWebBrowser.
namespace CefSharp.Wpf
{
    public interface IWpfWebBrowser : IWebBrowser
    {
        /// <summary>Moves the keyboard focus to the browser; true when it took the focus.</summary>
        bool Focus();
    }
}
