// Stand-in for CefSharp.Wpf.ChromiumWebBrowser (CefSharp, the embedded Chromium browser; this is
// not the real library, and no Chromium runs behind it). A plain WPF control that shows the
// address it was given. It has no page and no JavaScript engine:
// - every script it is asked to run is recorded, in order, in RequestedScripts;
// - EvaluateScriptAsync answers with a failed JavascriptResponse saying the script was not run;
// - objects given to RegisterJsObject are kept by name in RegisteredJsObjects;
// - ShowDevTools does nothing (there are no developer tools).
// RequestedScripts and RegisteredJsObjects belong to the stand-in, not to CefSharp: they let a
// reader see what the program asked of the browser. After Dispose the browser takes no scripts.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl, IWpfWebBrowser
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
            new PropertyMetadata(null, (d, e) => ((ChromiumWebBrowser)d).ShowAddress((string)e.NewValue)));

        private readonly object _sync = new object();
        private readonly List<string> _scripts = new List<string>();
        private readonly Dictionary<string, object> _jsObjects = new Dictionary<string, object>();
        private volatile bool _disposed;

        public ChromiumWebBrowser()
        {
            ShowAddress(null);
        }

        /// <summary>The address of the page to show. The stand-in only displays it.</summary>
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>True from creation until the browser is disposed.</summary>
        public bool IsBrowserInitialized => !_disposed;

        /// <summary>The scripts asked for so far (evaluated and executed), oldest first.</summary>
        public IReadOnlyList<string> RequestedScripts
        {
            get { lock (_sync) { return _scripts.ToArray(); } }
        }

        /// <summary>The objects registered for the page's scripts, by name.</summary>
        public IReadOnlyDictionary<string, object> RegisteredJsObjects
        {
            get { lock (_sync) { return new Dictionary<string, object>(_jsObjects); } }
        }

        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            Record(script);
            return Task.FromResult(new JavascriptResponse
            {
                Success = false,
                Message = "Script not run: this browser is a stand-in for CefSharp and has no JavaScript engine.",
                Result = null
            });
        }

        public void ExecuteScriptAsync(string script)
        {
            Record(script);
        }

        public void RegisterJsObject(string name, object objectToBind)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            ThrowIfDisposed();
            lock (_sync)
            {
                _jsObjects[name] = objectToBind;
            }
        }

        /// <summary>Does nothing: the stand-in has no developer tools.</summary>
        public void ShowDevTools()
        {
        }

        public void Dispose()
        {
            _disposed = true;
        }

        private void Record(string script)
        {
            if (script == null)
            {
                throw new ArgumentNullException(nameof(script));
            }
            ThrowIfDisposed();
            lock (_sync)
            {
                _scripts.Add(script);
            }
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(ChromiumWebBrowser));
            }
        }

        private void ShowAddress(string address)
        {
            Content = new TextBlock
            {
                Text = "Embedded browser not available (CefSharp stand-in, no Chromium)."
                       + Environment.NewLine + (string.IsNullOrEmpty(address) ? "No address." : address),
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(8)
            };
        }
    }
}
