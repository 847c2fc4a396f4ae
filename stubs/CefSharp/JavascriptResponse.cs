// Stand-in for CefSharp's JavascriptResponse (CefSharp, the embedded Chromium browser; this is
// not the real library): the answer to one evaluated script.
namespace CefSharp
{
    public class JavascriptResponse
    {
        /// <summary>True when the script ran and <see cref="Result"/> holds its value.</summary>
        public bool Success { get; set; }

        /// <summary>Why the script failed; null when it succeeded.</summary>
        public string Message { get; set; }

        /// <summary>The script's value (string, number, bool, ...), or null.</summary>
        public object Result { get; set; }
    }
}
