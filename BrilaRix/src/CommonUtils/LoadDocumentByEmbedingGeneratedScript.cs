using System;
using System.IO;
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

            // A new handler is added on every call and never removed, so repeated loads fire
            // earlier completion actions too.
            EditorState.DocumentUploaded += () =>
            {
                this._completeAction.Invoke();
            };

            // Backslashes and quotes are escaped so the Windows path survives as a JS string
            // literal.
            string script = $"ZENNETRA.esm.utils.Communicator.loadDocumentToEditorByScript('{path.Replace("\\", @"\\").Replace("'", @"\'")}');";

            var task = this._webBrowser.EvaluateScriptAsync(script);
            task.ContinueWith(t =>
            {
                // Any message, not only a failure flag, counts as an error. The exception is
                // thrown inside the continuation, so it never reaches the caller of Perform.
                if (task.IsFaulted || task.Result.Message != null)
                {
                    File.Delete(path);
                    throw new InvalidOperationException(task.Result == null ? "" : task.Result.Message);
                }
            });
        }
    }
}
