// Stand-in for CefSharp's custom-scheme request handling (ISchemeHandlerFactory, IResourceHandler,
// ResourceHandler, IBrowser, IFrame, IRequest, ICallback, CefReturnValue; CefSharp, the embedded
// Chromium browser; this is not the real library). Only what 004's DocumentSchemeHandlerFactory
// uses. The stand-in browser loads no page, so nothing here is asked for a request by it; a
// caller (or a test) that builds an IRequest and an ICallback can drive a handler directly.
using System;
using System.Collections.Generic;
using System.IO;

namespace CefSharp
{
    /// <summary>The browser that sent a request.</summary>
    public interface IBrowser
    {
    }

    /// <summary>The frame of the page that sent a request.</summary>
    public interface IFrame
    {
    }

    public interface IRequest
    {
        /// <summary>The full address asked for, scheme included.</summary>
        string Url { get; }
    }

    /// <summary>
    /// Lets a handler that answered <see cref="CefReturnValue.ContinueAsync"/> say later that its
    /// response is ready. Disposing it without continuing drops the request.
    /// </summary>
    public interface ICallback : IDisposable
    {
        void Continue();
    }

    public enum CefReturnValue
    {
        /// <summary>The request is dropped.</summary>
        Cancel,
        /// <summary>The response is ready now.</summary>
        Continue,
        /// <summary>The response is made later; the handler calls <see cref="ICallback.Continue"/>.</summary>
        ContinueAsync
    }

    /// <summary>Answers one request.</summary>
    public interface IResourceHandler
    {
        CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback);
    }

    /// <summary>Makes the handler for each request of a registered scheme.</summary>
    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    /// <summary>
    /// A handler whose response is a stream with a MIME type. A subclass may fill the stream,
    /// type and length while processing the request.
    /// </summary>
    public class ResourceHandler : IResourceHandler
    {
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "png", "image/png" },
            { "jpg", "image/jpeg" },
            { "jpeg", "image/jpeg" },
            { "gif", "image/gif" },
            { "bmp", "image/bmp" },
            { "tif", "image/tiff" },
            { "tiff", "image/tiff" },
            { "ico", "image/x-icon" },
            { "svg", "image/svg+xml" },
            { "wmf", "image/wmf" },
            { "emf", "image/emf" },
            { "html", "text/html" },
            { "htm", "text/html" },
            { "js", "application/javascript" },
            { "css", "text/css" },
            { "json", "application/json" },
            { "txt", "text/plain" },
            { "xml", "text/xml" },
        };

        public ResourceHandler(string mimeType = "text/html", Stream stream = null, bool autoDisposeStream = false, string charset = null)
        {
            MimeType = mimeType;
            Stream = stream;
            AutoDisposeStream = autoDisposeStream;
            Charset = charset;
        }

        public string MimeType { get; set; }

        /// <summary>The response body.</summary>
        public Stream Stream { get; set; }

        /// <summary>The length of the response body; null when not known.</summary>
        public long? ResponseLength { get; set; }

        public string Charset { get; set; }

        /// <summary>Whether the handler owns <see cref="Stream"/> and closes it when done.</summary>
        public bool AutoDisposeStream { get; set; }

        /// <summary>
        /// Answers at once with the stream given to the handler, or drops the request when there
        /// is none. Subclasses that make the response themselves override this.
        /// </summary>
        public virtual CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            if (Stream == null)
            {
                return CefReturnValue.Cancel;
            }
            if (ResponseLength == null && Stream.CanSeek)
            {
                ResponseLength = Stream.Length;
            }
            return CefReturnValue.Continue;
        }

        /// <summary>
        /// The MIME type of a file extension, with or without its leading dot (".png" and "png"
        /// both give "image/png"); "application/octet-stream" for an extension not known here.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return "application/octet-stream";
            }
            string key = extension.TrimStart('.');
            return MimeTypes.TryGetValue(key, out string mimeType) ? mimeType : "application/octet-stream";
        }
    }
}
