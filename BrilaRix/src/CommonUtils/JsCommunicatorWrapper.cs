using System.Collections.Generic;
using CefSharp;
using BrilaRix.Model;
using BrilaRix.ViewModel;

namespace BrilaRix.CommonUtils
{
    public class JsCommunicatorWrapper : WebBrowserObject
    {
        public const string CommunicatorObject = "ZENNETRA.esm.utils.Communicator";

        public JsCommunicatorWrapper(IWebBrowser webBrowser) : base(webBrowser, CommunicatorObject)
        {
        }

        public List<FindResultWrapper> SearchLabelsWithOverflow()
        {
            var jsonResult = Execute(false, "searchLabelsWithOverflow");

            // A null result from the script is passed through as null, not an empty list.
            if (jsonResult == null)
                return null;
            
            return Serializer.Deserialize<List<FindResultWrapper>>(jsonResult);
        }
        
        public void LoadDocumentToEditor(Document doc)
        {
            // The JSON goes inside single quotes, so backslashes and then single quotes are escaped.
            var json = Serializer.Serialize(doc).Replace("\\", "\\\\").Replace("'", "\\'");
            Execute(false, "loadDocumentToEditor", "'"+json+"', false");
        }

        /// <summary>
        /// Hands the document to the editor's communicator; the document goes as a JSON object.
        /// </summary>
        public void LoadDocument(Document doc)
        {
            Execute(false, "loadDocument", doc);
        }
    }
}
