/*
 * Serves images kept in memory by project documents to an embedded CefSharp browser under the
 * "document" scheme. The factory gives each request a new handler. The handler reads a document id
 * and an image name from the URL on a background task. It then finds the matching document in
 * LabelEditorViewModel.Project.Documents, sets the response stream, MIME type and length, and only
 * then signals the callback.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System;
using CefSharp;
using BrilaRix.Model;
using BrilaRix.ViewModel;

namespace BrilaRix.Runtime.Cefsharp
{

    public class  DocumentSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public static string SchemeName
        {
            get { return "document"; }
        }

        public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            return new DocumentSchemeHandler();
        }

    }
    public class DocumentSchemeHandler : ResourceHandler
    {
        private string mimeType;
        private MemoryStream stream;

        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            Task.Run(() =>
            {

                var uri = new Uri(request.Url);
                var path = uri.Authority + uri.AbsolutePath; //remove scheme
                var start = path.IndexOf("/") + 1;
                var end =  path.LastIndexOf("/");
                var documentId = path.Substring(start, end - start);
                var imgName = path.Substring(end+1);

                var doc = LabelEditorViewModel.Project.Documents.FirstOrDefault(d => d.RuntimeId.Equals(documentId));
                if (doc != null)
                {
                    using (callback)
                    {
                        // The image name must be a key of the document's ImageStore, because First
                        // needs a matching entry.
                        var bytes = doc.ImageStore.First(x => x.Key.Equals(imgName)).Value;
                        stream = new MemoryStream(bytes);
                        var fileExtension = Path.GetExtension(path);
                        mimeType = GetMimeType(fileExtension);

                        // The response fields are set before Continue, so CEF can read the length,
                        // type and stream once the callback fires.
                        ResponseLength = stream.Length;
                        MimeType = mimeType;
                        Stream = stream;

                        callback.Continue();
                    }
                }
                else
                {
                    // When no document has that id, the callback is disposed and Continue is never
                    // called.
                    callback.Dispose();
                }
                   
            });

            // ContinueAsync tells CEF that the result will arrive later through the callback
            // passed in.
            return CefReturnValue.ContinueAsync;
        }

        /// <summary>
        /// The base starts with no stream; the real stream is assigned per request in
        /// ProcessRequestAsync.
        /// </summary>
        public DocumentSchemeHandler() : base(mimeType: "text/html", stream: null, autoDisposeStream: false, charset: null)
        {
        }
    }
}
