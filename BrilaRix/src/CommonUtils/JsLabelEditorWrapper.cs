/*
 * Drives the browser-hosted label editor from C#: each call becomes a script on the editor object
 * and blocks until it returns. Print documents are built from InputData sorted into plain, grouped
 * and inline argument arrays. The whole current document is pulled back in fixed-size chunks
 * through a temporary file and then deserialized.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CefSharp;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Runtime.Serialization;


namespace BrilaRix.CommonUtils
{
    public class JsLabelEditorWrapper : WebBrowserObject
    {
        public const string LabelEditorObject = "ZENNETRA.esm.utils.Communicator.getLabelEditorView().getLabelEditor()";

        protected BrilaRixSerializer BrilaRixSerializer = new BrilaRixSerializer();
        /// <summary>
        /// Chunk size in characters; a chunk of exactly this length means more may follow.
        /// </summary>
        public static readonly int DocChunkSize = 1000000;

        public JsLabelEditorWrapper(IWebBrowser webBrowser) : base(webBrowser, LabelEditorObject)
        {
        }

        public Document GetDocumentForPrint(InputData[] inputData, bool skipEmptyLabels, int rangeFrom = 0, int rangeTo = -1)
        {
            if (rangeTo < 0)
            {
                // A negative end means the last label; for example, 12 labels give rangeTo 11.
                rangeTo = GetLabelCounts() - 1;
            }
            // The arguments are passed in this order: plain items, then grouped items, then inline
            // items.
            string doc = this.Execute(true, "getDocumentForPrint", this.Convert(inputData, false, false), this.Convert(inputData, false, true),  this.Convert(inputData, true, false), skipEmptyLabels, rangeFrom, rangeTo);
            var document = this.Serializer.Deserialize<Document>(doc);
            document.IsInlineObjectsFixedPosition = true;
            return document;
        }

        /// <summary>
        /// Loads the document into the label editor (a JSON object); fineTune lets the editor fit
        /// its objects again.
        /// </summary>
        public void LoadDocument(Document document, bool fineTune)
        {
            Execute(false, "loadDocument", document, fineTune);
        }

        public Document GetDocumentTemplate()
        {
            string doc = Execute(true, "getDocumentForTemplate");
            return Serializer.Deserialize<Document>(doc);
        }

        public int GetLabelCounts()
        {
            string result = Execute(true, "getLabelCount");
            return Int32.Parse(result);
        }

        protected object Convert(InputData[] inputData, bool isInline = false, bool group  = false)
        {
            if (inputData == null)
                return new object[0];
            if (group)
            {
                // Grouped entries that share a key are merged; GroupIndex 2 and ObjectIndex 5 give
                // key 80005. A single entry sends its bare Data, while several entries send an
                // array of all their Data.
                return inputData
                    .Where(x => x.Group)
                    .GroupBy(x => x.GroupIndex * 40000 + x.ObjectIndex)
                    .Select(grp =>
                    {
                        var parts = grp.Select(x => x.Data).ToArray();
                        var item = grp.First();

                        return new[] { (object)item.GroupIndex, (object)item.ObjectIndex, parts.Length > 1 ? parts :  parts[0] };
                    }).ToArray();
            }
            return inputData.Where(x => x.Group == false && x.Inline == isInline)
                .Select(item =>
                {
                    // Inline rows carry four values and use the parent's data when there is a
                    // parent; plain rows carry three values.
                    if (isInline)
                        return new object[] { item.LabelIndex, item.ParagraphIndex, item.ObjectIndex, item.Parent != null ? item.Parent.Data : item.Data };
                    return new[] { item.LabelIndex, item.ObjectIndex, item.Data };
                }).ToArray();
        }

        public Document GetDocument()
        {
            // The true flag starts a new transfer; later blocks are requested with false.
            var task = this.WebBrowser.EvaluateScriptAsync($"ZENNETRA.esm.utils.Communicator.updateDocumentStateBlock({DocChunkSize}, true);");

            String tmp = TempFileUtil.GetInstance().CreateTempFile("syncdoc", ".json");
            
            var stream = new BufferedStream(File.Open(tmp, FileMode.Create));
            // Reads until a block comes back shorter than DocChunkSize; for example, 2,500,000
            // characters arrive as 1,000,000, 1,000,000 and 500,000.
            try
            {
                while ((task = ReadBlock(task, stream)) != null) ;

                // Rewound so that deserialization starts at the first byte written.
                stream.Position = 0;
                
                return BrilaRixSerializer.Deserialize<Document>(stream);
            }
            finally
            {
                stream.Close();
                // Runs after both success and failure, so the temporary file is removed in either
                // case.
                File.Delete(tmp);
            }
        }

        protected Task<JavascriptResponse> ReadBlock(Task<JavascriptResponse> task, Stream stream)
        {
            task.Wait();

            if (task.IsFaulted || !task.Result.Success)
            {
                stream.Close();

                throw new InvalidOperationException(task.Result == null ? null : task.Result.Message);
            }

            string json = (string)task.Result.Result;

            if (json.Length > 0)
            {
                // Flushed but not disposed, because disposing the writer would also close the
                // shared stream.
                var w = new StreamWriter(stream);
                w.Write(json);
                w.Flush();
            }
            
            // A full-size block means more may follow. If the last block is exactly full, one
            // extra request returns empty text and ends the loop.
            if (json.Length == DocChunkSize)
            {
                task = this.WebBrowser.EvaluateScriptAsync($"ZENNETRA.esm.utils.Communicator.updateDocumentStateBlock({DocChunkSize}, false);");
                return task;
            }

            return null;
        }
        
        public void Flush()
        {
            Execute(false, "flush");
        }
    }
}
