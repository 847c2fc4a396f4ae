using System;
using System.IO;
using System.Threading.Tasks;
using CefSharp;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Runtime.Serialization;

namespace BrilaRix.CommonUtils
{
    /// <summary>
    /// Loads a document into the editor by writing a script file that the browser then runs, so no
    /// large document has to pass as script text.
    /// </summary>
    public class LoadDocumentByEmbedingGeneratedScript
    {
        /// <summary>
        /// One temp path is shared by all instances, so loads running at the same time overwrite
        /// each other's script.
        /// </summary>
        private static readonly string FilePath = TempFileUtil.GetInstance().CreateTempFile("load_doc_to_editor_", ".js");

        private readonly Document _document;
        private readonly bool _autoCalc;
        private IWebBrowser _webBrowser;
        private Action _completeAction;

        public LoadDocumentByEmbedingGeneratedScript(Document document, bool autoCalc, IWebBrowser webBrowser, Action completeAction)
        {
            this._document = document;
            this._autoCalc = autoCalc;
            this._webBrowser = webBrowser;
            this._completeAction = completeAction;
        }

        protected string Generate()
        {
            var serializer = new BrilaRixSerializer();

            using (var fileStream = new BufferedStream(File.Create(FilePath)))
            {
                using (var writer = new StreamWriter(fileStream))
                {
                    writer.WriteLine("console.log('---------------------------------');");
                    writer.WriteLine("console.log(ZENNETRA.Communicator.loadDocumentToEditor);");
                    writer.WriteLine("console.log('---------------------------------');");
                    writer.Write("ZENNETRA.Communicator.loadDocumentToEditor('");
                    // The serialized JSON goes inside a single-quoted JS string literal, so
                    // backslashes and then single quotes are escaped.
                    writer.Write(serializer.Serialize(this._document).Replace("\\", "\\\\").Replace("'", "\\'"));
                    writer.Write("', ");
                    writer.Write(this._autoCalc.ToString().ToLower());
                    writer.WriteLine(");");
                    writer.WriteLine("netapp.fireDocumentUploaded();");
                }
            }

            return FilePath;
        }

        public void Perform()
        {
            string path = this.Generate();

            // The page's upload event clears its handlers once it fires; a load that fails removes
            // its own handler, so no later upload runs this completion.
            Action uploaded = () =>
            {
                this._completeAction.Invoke();
            };
            EditorState.DocumentUploaded += uploaded;

            // Backslashes and quotes are escaped so the Windows path survives as a JS string
            // literal.
            string script = $"ZENNETRA.esm.utils.Communicator.loadDocumentToEditorByScript('{path.Replace("\\", @"\\").Replace("'", @"\'")}');";

            var task = this._webBrowser.EvaluateScriptAsync(script);
            task.ContinueWith(t =>
            {
                // Any message, not only a failure flag, counts as an error. Perform waits for this
                // check on the default scheduler, so the exception reaches its caller.
                if (task.IsFaulted || task.Result.Message != null)
                {
                    EditorState.DocumentUploaded -= uploaded;
                    File.Delete(path);
                    throw new InvalidOperationException(task.Result == null ? "" : task.Result.Message);
                }
            }, TaskScheduler.Default).GetAwaiter().GetResult();
        }
    }
}
