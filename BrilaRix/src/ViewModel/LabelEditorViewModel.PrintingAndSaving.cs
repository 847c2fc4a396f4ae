/*
 * Prints documents from a label editor that runs as JavaScript inside an embedded Chromium
 * browser, and moves documents between the C# model and that editor. Before printing or saving,
 * the editor's current state is read back in chunks into a temp file, deserialized, and merged
 * into the C# document by SyncDocumentWithJS. Loading goes the other way: LoadDocumentToEditor
 * builds a trimmed clone, injects it through a generated script, and CompleteUploading finishes
 * the load through a callback. Printing picks a path from the document's printer type: silent
 * printing, an embossing dialog, or the printer selection dialog, each followed by a modal
 * progress dialog.
 */
using CefSharp;
using CefSharp.Wpf;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using Excel;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelEditor;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Security;
using BrilaRix.Runtime.Serialization;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Application = System.Windows.Application;
using DataObject = System.Windows.DataObject;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    using Messages = BrilaRix.Resources.Localization.Messages.Resources;

    public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter
    {
        #region Printing

        /// <summary>
        /// Prints the whole project through the project print dialog. Each document to print is
        /// made the selection through prepareDocument, and the selection the user had is put back
        /// after printing.
        /// </summary>
        public void Print()
        {
            // The trial check comes after licence validation. In trial state printing stops with a
            // warning before any printer or editor work starts.
            ValidateLicence();

            if (IsTrial)
            {
                MessageBox.Show(Messages.TrialLicenseExpired, Controls.Warning, MessageBoxButton.OK);
                return;
            }

            if (!PrinterUtil.HasPrinters()) //no printer installed
            {
                MessageBoxService.Show(Messages.ThereNoInstalledPrinter, Controls.Warning, MessageBoxButton.OK);
                return;
            }

            try
            {
                UICommand result;
                PrintProjectDialogViewModel printDialogViewModel;
                // PrintSettings is a shared instance. The transaction opened below is committed in
                // a finally block, so it is closed even if building or showing the dialog throws.
                PrintSettings printServiceToResetTransaction = PrintSettings.GetInstance();
                JsLabelEditorWrapper labelEditor = new JsLabelEditorWrapper(WebBrowser);
                JsCommunicatorWrapper communicator = new JsCommunicatorWrapper(WebBrowser);

                // Flush runs before GetDocument so the document read back from the editor reflects
                // everything it holds.
                labelEditor.Flush(); // flush document in storage before prepare;last chance to prepare internal document 

                // Merges only when both documents carry the same RuntimeId; otherwise
                // SelectedDocument is left unchanged.
                SyncDocumentWithJS(SelectedDocument, labelEditor.GetDocument());

                // prepareDocument overwrites SelectedDocument for each printed document, so the
                // original selection is kept here and restored after printing.
                Document savedDocument = SelectedDocument;

                // This loads the given document into both wrappers, then makes it the selection
                // and returns it unchanged.
                var prepareDocument = new Func<Document, Document>(doc =>
                {
                    labelEditor.LoadDocument(doc, true); // Fine tune the document
                    communicator.LoadDocument(doc);

                    SelectedDocument = doc;
                    return doc;
                });

                printServiceToResetTransaction.BeginTransaction();
                try
                {
                    var command = new DefaultDialogCommand();
                    // Ties the OK command's Enabled state to the dialog's validity. The line after
                    // sets the starting state once from IsValid, and the dialog reports later
                    // changes through this handler.
                    Action<bool> validityHandler = currentState => command.Enabled = currentState;
                    printDialogViewModel = ViewModelSource.Create(() => new PrintProjectDialogViewModel(Project, ResolvingInputsDialogService, validityHandler) { LabelEditor = labelEditor, PrepareDocument = prepareDocument });
                    command.Enabled = printDialogViewModel.IsValid();

                    // The result is compared by reference with okCommand below, so any other way
                    // of closing the dialog counts as not printing.
                    result = PrintProjectDialogService.ShowDialog(new[] { okCommand, cancelCommand }, Controls.PrintFile, printDialogViewModel);
                }
                finally
                {
                    printServiceToResetTransaction.CommitTransaction();
                }

                if (result == okCommand)
                {
                    // The selection is cleared while printDialogViewModel.Print runs;
                    // prepareDocument sets it again for each document it prepares.
                    SelectedDocument = null;
                    var progressDialogViewModel = ViewModelSource.Create(() => new ProgressDialogViewModel(printDialogViewModel.Print));
                    // The action is started before the progress dialog is shown, and ShowDialog
                    // blocks until that dialog closes.
                    progressDialogViewModel.RunAction();
                    ProgressDialogService.ShowDialog(null, Controls.PrintingDocuments, progressDialogViewModel);

                    SelectedDocument = savedDocument;

                    Application.Current.MainWindow.Focus();
                }
            }
            catch (Exception e)
            {
                // Any exception in this block, including one raised by the dialogs, ends up here;
                // its message is inserted into the localized printer error text.
                MessageBox.Show(string.Format(Messages.PrinterErrorUseAnotherOne, e.Message), Controls.ERROR, MessageBoxButton.OK);
            }

            // Runs on every path that gets past the two early returns, including cancel and error,
            // and refreshes the default printer for whatever document is now selected.
            RefreshDefaultPrinterInfo(SelectedDocument);
        }

        public void PrintSelectedDocument()
        {
            // Both this method and PrintCurrentDocument end in PrintDocument on the current
            // SelectedDocument.
            PrintCurrentDocument(null);
        }

        public void PrintCurrentDocument(Document document)
        {
            PrintDocument(SelectedDocument);
        }

        public static bool IsEmbosser(string printerType)
        {
            // Exact, case-sensitive match against two fixed printer-type names. Any other value,
            // including null, returns false.
            return new[] { "PES 197 / PES 197E", "PES 400" }.Contains(printerType);
        }

        /// <summary>
        /// Prints one document, choosing the path from its printer type's Name: silent printing,
        /// the embossing dialog, or the plain printer dialog.
        /// </summary>
        public void PrintDocument(Document document)
        {
            ValidateLicence();

            if (IsTrial)
            {
                MessageBox.Show(Messages.TrialLicenseExpired, Controls.Warning, MessageBoxButton.OK);
                return;
            }

            Action printAction = () =>
            {
                // The == true comparison treats a null PrinterType as no match for the
                // silent-print branch.
                if (document.Format.PrinterType?.Name.Equals(Model.PrinterType.EBDIGITAL_PRINTER) == true)
                {
                    // Silent printing is handed the dispatcher of the thread that runs this
                    // action, wrapped around the dialog service.
                    EBDigitalPrinterUtil.PrintDocumentSilently(document, PrinterUtil.GetPrinterInfo(document), new JsLabelEditorWrapper(WebBrowser),
                        new DispatcherIDialogService(ResolvingInputsDialogService, Dispatcher.FromThread(Thread.CurrentThread)));
                }
                else if (IsEmbosser(document.Format.PrinterType.Name))
                {
                    PrintEmbossedDocument(document);
                }
                else
                {
                    PrintPlainDocument(document, new JsLabelEditorWrapper(WebBrowser));
                }
            };

            // When a document other than the selection is requested, it is selected first and the
            // action runs on a new Task started at once, so this method returns without waiting.
            // For the selected document the action runs inline on the calling thread.
            if (!string.Equals(document.RuntimeId, SelectedDocument.RuntimeId))
            {
                SelectedDocument = document;

                Task t = new Task(() => printAction.Invoke());
                t.Start();
            }
            else
            {
                printAction.Invoke();
            }

            // Runs immediately, so in the Task case it can finish before printing does.
            RefreshDefaultPrinterInfo(document);
        }

        protected void PrintEmbossedDocument(Document document)
        {
            var model = ViewModelSource.Create(() => new EmbossingPrinterDialogViewModel(document));

            // The OK button wraps a no-op command whose CanExecute always returns true. The dialog
            // result is compared by reference with this local okCommand, not a shared one.
            DelegateCommand<CancelEventArgs> closeCommand = new DelegateCommand<CancelEventArgs>(x => { }, x => true, false);
            UICommand okCommand = new UICommand()
            {
                Caption = Controls.OK,
                IsCancel = false,
                IsDefault = true,
                Command = closeCommand
            };

            List<UICommand> uiCommands = new List<UICommand>() { okCommand, cancelCommand };
            UICommand res = EmbossingPrinterService.ShowDialog(uiCommands, Controls.Embossing, model);

            if (res == okCommand)
            {
                ExtendedProgressDialogViewModel progressDialogViewModel = ViewModelSource.Create(() => new ExtendedProgressDialogViewModel(model.Print));
                // The print work starts in a background worker; the modal progress dialog then
                // blocks until it is done.
                progressDialogViewModel.RunActionInBackgroundWorker();
                ProgressDialogService.ShowDialog(null, Controls.EmbossingLabels, progressDialogViewModel);
            }
        }

        protected void PrintPlainDocument(Document document, JsLabelEditorWrapper labelEditor)
        {
            if (!PrinterUtil.HasPrinters()) //no printer installed
            {
                MessageBoxService.Show(Messages.ThereNoInstalledPrinter, Controls.Warning, MessageBoxButton.OK);
                return;
            }

            // The label count is taken before the dialog opens and passed to it as LabelsNumber.
            int labelsCount = document.Labels.Count;
            var selectPrinterDialogViewModel = ViewModelSource.Create(() => new SelectPrinterDialogViewModel(document,
                new DispatcherIDialogService(ResolvingInputsDialogService, Dispatcher.FromThread(Thread.CurrentThread)))
            {
                LabelsNumber = labelsCount,
                LabelEditor = labelEditor,
            });

            bool printDialogResult;
            try
            {
                // Any exception from the printer, print or alignment dialogs is swallowed and
                // treated as a cancel, so nothing is printed.
                printDialogResult = selectPrinterDialogViewModel.ShowPrintDialog(SelectPrinterDialogService, PrintDialogService, PrintAlignDialogService);
            }
            catch
            {
                printDialogResult = false;
            }

            if (printDialogResult)
            {

                // The dispatcher of the calling thread is captured so that errors reported while
                // printing show their message box back on this thread.
                var dispatcher = Dispatcher.CurrentDispatcher;
                selectPrinterDialogViewModel.ErrorHandler = (Action<string>)((message) =>
                {
                    dispatcher.Invoke((Action)(() => MessageBox.Show(message, Controls.Warning, MessageBoxButton.OK)));
                });

                // m is the progress object the dialog supplies; it is passed through to Print
                // together with a null first argument.
                var progressDialogViewModel = ViewModelSource.Create(() => new ProgressDialogViewModel(m => selectPrinterDialogViewModel.Print(null, m)));
                progressDialogViewModel.RunAction();
                ProgressDialogService.ShowDialog(null, Controls.PrintingDocuments, progressDialogViewModel);
                Application.Current.MainWindow.Focus();
            }
        }
        #endregion

        public void ShowRuler()
        {
            // Builds a single-quoted JSON literal for the script. The bool is lowercased so that,
            // for example, a true Ruler gives '{"ruler": true}'. Ruler must have a value, since
            // .Value is read directly.
            SendBrowserCommand("ruler", "'{\"ruler\": " + EditorState.Ruler.Value.ToString().ToLower() + "}'", true, false);
        }

        public void BorderLabel()
        {
            // Sends a fixed border width, style, colour and radius as a single-quoted JSON-like
            // literal.
            SendBrowserCommand("borderLabel", "'{width : 0.02, style : \"solid\", color : \"#008a77\", radius : 0.1}'", true, false);
        }

        /// <summary>
        /// Responsible for getting document from javascript before Saving, should only save after this is done or document won't be up to date.
        /// </summary>
        /// <param name="action"></param>
        public void GetUpdatedDocumentState(Action<Document> action)
        {
            // The lock covers only starting the script and opening the temp file; the continuation
            // runs later, outside the lock.
            lock (this)
            {
                // The first request passes true; ReadBlock asks for each later chunk with false.
                Task<JavascriptResponse> jsResponse = WebBrowser.EvaluateScriptAsync($"PND.esm.utils.Communicator.updateDocumentStateBlock({DocChunkSize}, true);");

                // The temp file collects the JSON chunks and is deleted only in the success
                // callback, just before action gets the document.
                string tempFile = TempFileUtil.GetInstance().CreateTempFile("syncdoc", ".json");
                Stream jsonFileStream = new BufferedStream(File.Open(tempFile, System.IO.FileMode.Create));
                // The first continuation runs on CurrentScheduler; later chunks are chained inside
                // ReadBlock.
                jsResponse.ContinueWith(task => ReadBlock(task, jsonFileStream, doc =>
                {
                    System.IO.File.Delete(tempFile);
                    action(doc);
                }), CurrentScheduler);
            }
        }

        /// <summary>
        /// Reads one chunk, appends it to stream, and calls itself for the next one. A chunk
        /// exactly DocChunkSize long means more may follow. For example, with a size of 1000 and
        /// 2500 characters the chunks are 1000, 1000 and 500, and the last one ends the loop. With
        /// exactly 2000 characters, a third empty chunk ends it.
        /// </summary>
        protected void ReadBlock(Task<JavascriptResponse> task, Stream stream, Action<Document> action)
        {
            // On failure the stream is closed and the editor re-enabled before throwing, so the UI
            // does not stay disabled. The exception is raised inside the continuation.
            if (task.IsFaulted || !task.Result.Success)
            {
                stream.Close();
                EnableEditor();
                throw new InvalidOperationException(task.Result?.Message);
            }

            string doc = (string)task.Result.Result;

            if (doc.Length > 0)
            {
                // The writer is flushed but not disposed, because disposing a StreamWriter also
                // closes the stream that later chunks and the deserializer still need.
                StreamWriter writer = new StreamWriter(stream);
                writer.Write(doc);
                writer.Flush();
            }


            if (doc.Length == DocChunkSize)
            {
                task = WebBrowser.EvaluateScriptAsync("PND.esm.utils.Communicator.updateDocumentStateBlock(" + DocChunkSize.ToString() + ", false);");
                // Later chunks continue without a scheduler argument, unlike the first
                // continuation.
                task.ContinueWith(subTask => ReadBlock(subTask, stream, action));

                return;
            }

            // Rewinds to the start so the deserializer reads every chunk written so far.
            stream.Position = 0;

            Document documentSaved = brilaRixSerializer.Deserialize<Document>(stream);
            stream.Close();

            if (action != null)
            {
                action(documentSaved);
            }
        }

        /// <summary>
        /// Single-response counterpart of ReadBlock: deserializes the whole response string and
        /// passes the result to action. A null script result becomes the text "null" before
        /// deserializing.
        /// </summary>
        public void UpdateDocumentStateCompleted(Task<JavascriptResponse> jsResponse, Action<Document> action)
        {
            if (jsResponse.IsFaulted == false)
            {
                if (action != null)
                {
                    string doc = jsResponse.Result.Success ? (string)jsResponse.Result.Result ?? "null" : jsResponse.Result.Message;
                    Document documentSaved = brilaRixSerializer.Deserialize<Document>(doc);

                    action(documentSaved);
                }
            }
            else
            {
                EnableEditor();
                throw new InvalidOperationException(jsResponse.Result.Message);
            }
        }

        /// <summary>
        /// Document has been changed, update the editor with the new document.
        /// </summary>
        public void OnSelectedDocumentChanging(Document newDocument)
        {
            // Switches the editor document first, then rebuilds the printer-type filter on the UI
            // thread for the new document.
            PerformChangeDocument(newDocument);

            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Uses the default view of the collection, so the filter applies wherever that
                // view is bound.
                PrinterTypesCollectionView = CollectionViewSource.GetDefaultView(this.PrinterTypesCollection);
                PrinterTypesCollectionView.Filter = new Predicate<object>(p => PrinterTypesCollectionViewFilter((Model.PrinterType)p, newDocument));
                PrinterTypesCollectionView.Refresh();

                ((ChromiumWebBrowser)WebBrowser).Focus();
            }));
        }

        /// <summary>
        /// When a document is selected, its live editor state is fetched asynchronously and merged
        /// back before the new document loads; the editor stays disabled until the load's finish
        /// callback. With no selection the new document loads directly.
        /// </summary>
        public void PerformChangeDocument(Document newDocument, Action beforeLoadDocumentToEditor = null)
        {
            if (SelectedDocument != null)
            {
                DisableEditor();
                Document documentToChange = SelectedDocument;

                GetUpdatedDocumentState(doc =>
                {
                    // Carry over runtimeId to get back the original document
                    doc.RuntimeId = documentToChange.RuntimeId;

                    // The RuntimeId copied just above makes the ids equal, so this merge always
                    // takes effect.
                    SyncDocumentWithJS(documentToChange, doc);

                    if (newDocument != null)
                    {
                        RowColumnState.IsVisible = false;

                        try
                        {
                            // Unsaved documents get autocalc on. The same flag is passed as
                            // recalcAutosize, while LoadDocumentToEditor resets the flag on the
                            // document itself.
                            newDocument.DoPerformAutocalc = !newDocument.Saved; // do for new documents only

                            LoadDocumentToEditor(newDocument, () =>
                            {
                                // The caller's hook runs before the editor is re-enabled.
                                beforeLoadDocumentToEditor?.Invoke();
                                EnableEditor();
                            }, newDocument.DoPerformAutocalc);
                        }
                        catch (Exception)
                        {
                            MessageBoxService.ShowMessage(Messages.OpenFileError);
                        }
                    }
                });
            }
            else if (newDocument != null)
            {
                RowColumnState.IsVisible = false;

                try
                {
                    // With no previous selection, the document's existing DoPerformAutocalc value
                    // is used unchanged.
                    LoadDocumentToEditor(newDocument, EnableEditor, newDocument.DoPerformAutocalc);
                }
                catch (Exception)
                {
                    MessageBoxService.ShowMessage(Messages.OpenFileError);
                }
            }
        }

        /// <summary>
        /// TemplateDocument and Labels are detached before Clone and then attached again to both
        /// the original and the copy, so the copy shares those same string and list instances. Only
        /// the copy is sent to the browser.
        /// </summary>
        public void LoadDocumentToEditor(Document document, Action finishedAction, bool recalcAutosize = false)
        {
            document.DoPerformAutocalc = false;

            string documentStr = document.Format.TemplateDocument;
            List<Model.Label> labelsStr = document.Labels;

            document.Format.TemplateDocument = null;
            document.Labels = null;

            Document documentCopy = DocumentUtil.GetInstance().Clone(document);

            documentCopy.Format.TemplateDocument = documentStr;

            document.Format.TemplateDocument = documentStr;
            // The original's TemplateLabel is cleared; the copy gets a freshly built one below.
            document.Format.TemplateLabel = null;
            document.Labels = labelsStr;


            documentCopy.Labels = labelsStr;

            documentCopy.FontFamilyChenged = document.FontFamilyChenged;

            // For template formats, the first label of the deserialized template document becomes
            // TemplateLabel, so that template must contain at least one label.
            if (documentCopy.Format.Template)
            {
                Document tempDoc = brilaRixSerializer.Deserialize<Document>(documentCopy.Format.TemplateDocument);
                documentCopy.Format.TemplateLabel = brilaRixSerializer.Serialize<Model.Label>(tempDoc.Labels[0]);
            }
            else
            {
                documentCopy.Format.TemplateLabel = null;
            }

            // Checks the original's zoom; the copy gets 1 when the original's is exactly 0,
            // otherwise the cloned value.
            if (document.Zoom == 0d) // the zoom property must be !=0.
            {
                documentCopy.Zoom = 1d;
            }

            // The copy goes to the loader without TemplateDocument; only TemplateLabel travels to
            // the script.
            documentCopy.Format.TemplateDocument = null;

            // CompleteUploading runs as the loader's completion callback, so the finish steps run
            // only after loading.
            LoadDocumentByEmbedingGeneratedScript loader = new LoadDocumentByEmbedingGeneratedScript(documentCopy, recalcAutosize, WebBrowser, () => CompleteUploading(documentCopy, finishedAction));
            loader.Perform();
            // Set right after Perform starts the load, and raised so bindings on
            // DocumentPrinterType update.
            this.DocumentPrinterType = documentCopy.Format.PrinterType.Name;
            this.RaisePropertyChanged(x => x.DocumentPrinterType);
        }

        /// <summary>
        /// Refreshes the default printer, resets zoom to 100 and runs the caller's callback. Then,
        /// for two-sided printer types, it opens the preferences dialog on the UI thread when no
        /// preferences exist or they are new and the dialog is not already showing.
        /// </summary>
        protected void CompleteUploading(Document documentCopy, Action finishedAction)
        {
            RefreshDefaultPrinterInfo(documentCopy);
            ZoomTrackerValue = 100;
            if (finishedAction != null)
            {
                finishedAction();
            }

            if (!IsShowTwoSidedPrintPreferencesDialog
                    && documentCopy.Format.PrinterType.TwoSidedPrint)
            {
                var preferences = documentCopy.Format.TwoSidedPreferences;
                if (preferences == null || preferences.IsNew)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        TwoSidedPrintPreferencesDialog(documentCopy);
                    }));
                }
            }
        }

        /// <summary>
        /// Failures are only logged at debug level, and DefaultPrinter keeps its previous value.
        /// </summary>
        private void RefreshDefaultPrinterInfo(Document document)
        {
            try
            {
                PrinterInfo printerInfo = PrinterUtil.GetInstance().GetPrinterInfo(document);
                DefaultPrinter = printerInfo.PrinterName;
            }
            catch (Exception ex)
            {
                string msg = "Getting default print failed";
                log.Debug("Method: 'Void RefreshDefaultPrinterInfo(Document)'. Line: ~1344. " + msg, ex);
            }
        }

        /// <summary>
        /// Runs only in test mode. A background thread loads each project document into the editor
        /// with fixed waits, collects the documents read back for printing, writes them as a
        /// serialized project to the test output path, and then shuts the app down with exit code
        /// 0.
        /// </summary>
        protected void HandleIntegrationalTest()
        {
            App app = (App)Application.Current;
            if (app.IsTestMode == false)
            {
                return;
            }



            Dispatcher mainThreadDispatcher = Application.Current.Dispatcher;

            JsCommunicatorWrapper communicator = new JsCommunicatorWrapper(WebBrowser);
            JsLabelEditorWrapper labelEditor = new JsLabelEditorWrapper(WebBrowser);

            Thread sc = new Thread(() =>
            {
                try
                {
                    // Wait until app is ready
                    System.Threading.Thread.Sleep(5000);

                    // Sized to the number of source documents, one entry per document loaded.
                    Project project = new Project() { Documents = new List<Document>(Project.Documents.Count) };

                    foreach (Document document in Project.Documents)
                    {
                        communicator.LoadDocumentToEditor(document);
                        System.Threading.Thread.Sleep(3000);

                        Document updatedDocument = labelEditor.GetDocumentForPrint(null, false);
                        project.Documents.Add(updatedDocument);
                    }

                    BrilaRixSerializer brilaRixSerializer = new BrilaRixSerializer();
                    string strProject = brilaRixSerializer.Serialize<Project>(project);

                    File.WriteAllText(app.TestPrintOutputProject, strProject);
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // In the finally block, so shutdown is dispatched to the UI thread whether or
                    // not the export succeeded.
                    mainThreadDispatcher.Invoke(() =>
                    {
                        app.Shutdown(0);
                    });
                }
            });

            sc.Start();
        }

        /// <summary>
        /// Copies the editor's state into the C# document only when both share a RuntimeId;
        /// otherwise it does nothing. The C# template strings are kept on both objects.
        /// </summary>
        public void SyncDocumentWithJS(Document document, Document documentFromJs)
        {
            if (document.RuntimeId.Equals(documentFromJs.RuntimeId))
            {
                string templateDocument = document.Format.TemplateDocument;
                string templateLabel = document.Format.TemplateLabel;

                documentFromJs.Format.TemplateLabel = templateLabel;
                documentFromJs.Format.TemplateDocument = templateDocument;


                // The whole Format is taken from the editor only for flagged documents or
                // continuous tape, heat-shrink and self-laminating formats; other documents keep
                // their own Format object.
                if (document.Flag != null)
                {
                    document.Format = documentFromJs.Format;
                }
                else if (FormatUtil.GetInstance().IsContinuousTape(document.Format) || FormatUtil.GetInstance().IsContinuousHeatShrink(document.Format) || FormatUtil.GetInstance().IsContinuousSelfLam(document.Format))
                {
                    document.Format = documentFromJs.Format;
                }
                document.Format.TemplateLabel = templateLabel;
                document.Format.TemplateDocument = templateDocument;

                // The remaining properties are assigned from the editor copy by reference.
                document.Labels = documentFromJs.Labels;
                document.TwoSidedPrint = documentFromJs.TwoSidedPrint;
                document.Series = documentFromJs.Series;
                document.Groups = documentFromJs.Groups;
                document.Ruler = documentFromJs.Ruler;
                document.WireMode = documentFromJs.WireMode;
                document.Style = documentFromJs.Style;
                document.ReferencedContentItems = documentFromJs.ReferencedContentItems;
                document.DynamicHeight = documentFromJs.DynamicHeight;
                document.LabelHeight = documentFromJs.LabelHeight;
                document.SameContentPrint = documentFromJs.SameContentPrint;
                document.InvertedPrint = documentFromJs.InvertedPrint;   // inverted print need to set property from js
                document.PrintOrderDisplay = documentFromJs.PrintOrderDisplay; // print order display need to set property from js
                document.OneSidedPrint = documentFromJs.OneSidedPrint; // OneSidedPrint need to set property from js
                document.Zoom = documentFromJs.Zoom;

                document.BlobStore = documentFromJs.BlobStore;

                document.CurrentDecoration = documentFromJs.CurrentDecoration;
                // IsModified is copied even when the Format object itself was kept.
                document.Format.IsModified = documentFromJs.Format.IsModified;
                document.FontFamilyChenged = documentFromJs.FontFamilyChenged;
            }
        }

        public void SaveAsProject()
        {
            // The first argument is true only when the project already has a non-empty name, while
            // SaveProject() always passes false.
            SaveProject(!string.IsNullOrEmpty(Project.Name), null);
        }

        public void SaveProject()
        {
            SaveProject(false, null);
        }
    }
}
