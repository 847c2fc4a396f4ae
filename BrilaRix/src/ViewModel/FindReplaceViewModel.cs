/*
 * Runs find and replace for the label editor by calling scripts in the embedded browser and
 * turning their asynchronous responses into result items or document updates. Each public
 * operation first goes through SyncDocument, which pulls the selected document's editor state into
 * the model. The documents and the search and replace text are then serialized to JSON and placed
 * into script calls. Find and Replace walk an ordered list of documents, switching the selected
 * document and moving on to the next one when a document yields nothing. FindAll and ReplaceAll
 * start one script call per document at once. Results, HasResults and SelectedResult are shared
 * state that the response handlers update.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using BrilaRix.Runtime.Serialization;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// With the DevExpress POCO attribute, a generated subclass raises change notifications for the
    /// virtual properties and supplies the MessageBoxService that this base getter returns as null.
    /// </summary>
    [POCOViewModel]
    public class FindReplaceViewModel
    {
        protected virtual IMessageBoxService MessageBoxService => null;

        private const int DEFAULT_DIALOG_SIZE = 210;

        /// <summary>
        /// True only while an action passed to SyncDocument runs after a pull, so nested
        /// SyncDocument calls run at once without pulling again.
        /// </summary>
        private bool SyncDocumentStatus;

        #region Properties

        public virtual string FindValue { get; set; }     

        public virtual string ReplaceValue { get; set; }

        /// <summary>
        /// Matches from the latest find, each tagged with the Document it came from. ClearResults
        /// empties it before each search.
        /// </summary>
        public virtual ObservableCollection<FindResultWrapper> Results { get;  set; }

        /// <summary>
        /// Its Origin is passed to scripts as a pointer: it is the start point for Find, the target
        /// for Replace and the text to highlight in GoToResult. PrepareResults sets it to the first
        /// result.
        /// </summary>
        public virtual FindResultWrapper SelectedResult { get;  set; }

        public virtual bool HasResults { get;  set; }

        public virtual int SelectedInd { get;  set; }

        /// <summary>
        /// Supplies the selected document, the browser and document switching; it must be set
        /// before any find or replace call.
        /// </summary>
        public LabelEditorViewModel BaseViewModel { get; set; }

        /// <summary>
        /// Serializes documents and text parts into script arguments and deserializes search
        /// results.
        /// </summary>
        private readonly BrilaRixSerializer brilaRixSerializer = new BrilaRixSerializer();

        #endregion

        #region Constructor

        public FindReplaceViewModel()
        {
            HasResults = false;
            SyncDocumentStatus = false;
            Results = new ObservableCollection<FindResultWrapper>();
        }
        #endregion

        /// <summary>
        /// The lock is held only while the action runs synchronously. Continuations started inside
        /// it run later, after the lock is released.
        /// </summary>
        protected void DoWithLock(Action action)
        {
            lock (this)
            {
                action();
            }
        }

        #region Find methos

        /*
         * FindText scenario: 
         *      1. Find in current document (in editor)
         *      2. If not fount, search in next document
         */
        public void Find()
        {
            DoWithLock(() =>
            {
                var project = LabelEditorViewModel.Project;
                // An empty FindValue or a null document list makes Find do nothing, and the
                // previous results are kept.
                if (!String.IsNullOrEmpty(FindValue) && project.Documents != null)
                {
                    var jsonFindPart = PrepareTextPart(FindValue);
                    // The selected match's origin is captured before the results are cleared so
                    // the new search can continue from it.
                    var selectedPtr = SelectedResult!= null ? SelectedResult.Origin: null;

                    //Clear results recently finded
                    ClearResults();
                    //Sincronize document state from web browser to model
                    SyncDocument(() =>
                    {
                        //Create document stack
                        var documentStack = new List<Document>();
                        // The documents are rotated to start at the selected one: with A, B, C, D
                        // and C selected (index 2), the stack becomes C, D, A, B, and B is last.
                        var selectedDocumentIndex = project.Documents.IndexOf(this.BaseViewModel.SelectedDocument);

                        for (int i = selectedDocumentIndex; i < project.Documents.Count; i++)
                        {
                            documentStack.Add(project.Documents[i]);
                        }
                        for (int i = 0; i < selectedDocumentIndex; i++)
                        {
                            documentStack.Add(project.Documents[i]);
                        }
                        // Reaching this document ends the chain even if nothing is found.
                        var last = documentStack.Last();
                        PerformFindNext(jsonFindPart, documentStack, last, this.BaseViewModel.SelectedDocument, selectedPtr);
                    });
                }
            });
        }

        /// <summary>
        /// Searches one document of the stack. If it is not the one open in the editor, the editor
        /// is switched to it first. When nothing is found, PrepareResults calls back into this
        /// method with the following stack entry until the last document is done.
        /// </summary>
        private void PerformFindNext(string findJsStr, List<Document> documentStack, Document last, Document current, string selectedPtr = null)
        {
            var project = LabelEditorViewModel.Project;
            #region Transition to 1st Execution Branch condition
            // Indexes in the project list are compared rather than the references themselves.
            if (project.Documents.IndexOf(current) != project.Documents.IndexOf(this.BaseViewModel.SelectedDocument))
            {
                this.BaseViewModel.SelectedDocument = current;
                this.BaseViewModel.PerformChangeDocument(current, () =>
                {
                    this.BaseViewModel.EnableEditor();
                    var jsonCurrent = brilaRixSerializer.Serialize(current);
                    // A document opened by this chain is searched with undefined in place of a
                    // starting pointer.
                    var searchResults = this.BaseViewModel.WebBrowser.EvaluateScriptAsync($"PND.esm.utils.Communicator.search({jsonCurrent},{findJsStr}, false, true, undefined);");
                    PrepareResults(searchResults, current, current.Equals(last), () =>
                    {
                        //No results, go to next document
                        PerformFindNext(findJsStr, documentStack, last, documentStack[documentStack.IndexOf(current) + 1]);
                    });
                });
                return;
            }
            #endregion
            //1st Execution Branch
           
            var jsonCurrentForSearch = brilaRixSerializer.Serialize(current);
            // The pointer text is inserted into the script as it is, or undefined when no result
            // was selected.
            var searchResultsInEditor = this.BaseViewModel.WebBrowser.EvaluateScriptAsync($"PND.esm.utils.Communicator.search({jsonCurrentForSearch},{findJsStr}, false, true,{(selectedPtr == null ? "undefined" : selectedPtr)});");
            PrepareResults(searchResultsInEditor, current, current.Equals(last), () =>
            {
                //No results, go to next document
                PerformFindNext(findJsStr, documentStack, last, documentStack[documentStack.IndexOf(current) + 1]);
            });
        }

        /*
         * FindAll scenario:
         *      1. Start find in current document (from editor)
         *      2. Thereafter find in other documents
         *      3. After finding in all documents return results
         */
        public void FindAll()
        {
            // Unlike Find, FindAll takes no lock and checks only FindValue. It starts every
            // document's search without waiting, so results are appended in the order the
            // responses complete.
            if (!String.IsNullOrEmpty(FindValue))
            {
                var jsonFindPart = PrepareTextPart(FindValue);

                // Clear results
                ClearResults();

                // Sincronize document state from web browser to model
                SyncDocument(() =>
                {
                    var project = LabelEditorViewModel.Project;

                    var last = project.Documents.Last();
                    foreach (var doc in project.Documents)
                    {
                        var jsonDocument = brilaRixSerializer.Serialize(doc);
                        // The third argument is true here, while Find passes false, and no start
                        // pointer is given.
                        var searchResultsPromise = this.BaseViewModel.WebBrowser.EvaluateScriptAsync($"PND.esm.utils.Communicator.search({jsonDocument},{jsonFindPart}, true);");
                        // No callback is passed, so the last flag has no effect and there is no
                        // chaining between documents.
                        PrepareResults(searchResultsPromise, doc, doc.Equals(last));
                    }
                });
            }
        }

        /// <summary>
        /// Wrapping the text in a TextPart gives a JSON object that can be placed directly into the
        /// script source.
        /// </summary>
        protected string PrepareTextPart(string value) => brilaRixSerializer.Serialize(
            new TextPart
            {
                Text =value
            });

        /// <summary>
        /// SelectedResult is left untouched here, so it still points at the previous match until
        /// new results arrive.
        /// </summary>
        private void ClearResults()
        {
            Results.Clear();
            HasResults = false;
        }

        /// <summary>
        /// The continuation runs on the synchronization context that is current when this method is
        /// called. Faulted or unsuccessful responses add nothing, but they still reach the
        /// empty-results check below.
        /// </summary>
        private void PrepareResults(Task<CefSharp.JavascriptResponse> searchResults, Document doc, bool last, Action afterPrepareResults = null)
        {
            searchResults.ContinueWith(t =>
            {
                if(!t.IsFaulted)
                {
                    var response = t.Result;
                    //Check if search result is successful
                    if (response.Success)
                    {
                        //Get response result
                        var resultsJson = (String)(!response.Success ? response.Message : response.Result ?? "null");
                        //Convert into result list
                        var resultList = brilaRixSerializer.Deserialize<List<FindResultWrapper>>(resultsJson);

                        //Add results to collection
                        if (resultList != null)
                        {
                            foreach (var item in resultList)
                            {
                                item.Document = doc;
                                Results.Add(item);
                            }

                            //If results were found - set flag
                            if (resultList.Count > 0)
                                HasResults = true;
                        }
                    }
                }

                // The check uses the whole collection, not this document's results. In Find the
                // collection was cleared first, so it reflects only this chain.
                if (Results.Count <= 0)
                {
                    //No results, go to next document
                    if (!last && afterPrepareResults != null)
                    {
                        afterPrepareResults();
                    }
                    return;
                }
                // With FindAll, each later completion that finds results resets the selection to
                // the first item again.
                SelectedResult = Results[0];
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void NotifyAboutEmptySearchResults()
        {
            MessageBoxService.Show(BrilaRix.Resources.Localization.Messages.Resources.NoResultsFound, BrilaRix.Resources.Localization.Controls.Resources.FindAndReplace, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        #endregion

        #region Replace methods

        /// <summary>
        /// Only the selected document is put in the stack, so it is also last and the replace never
        /// moves to another document. The script receives SelectedResult's origin, or undefined
        /// when nothing is selected.
        /// </summary>
        public void Replace()
        {
            var jsonFindPart = PrepareTextPart(FindValue);
            var jsonReplacePart = PrepareTextPart(ReplaceValue);

            /*
             * Replace text mechanism:
             * 1. Create document stack, which will contain all document names
             * 2. Perform replace next text 
             */
            SyncDocument(() =>
            {
                var documentStack = new List<Document>();
                documentStack.Add(this.BaseViewModel.SelectedDocument);
                var last = documentStack.Last();
                PerformReplaceNext(jsonFindPart, jsonReplacePart, documentStack, last, this.BaseViewModel.SelectedDocument);
            });
        }

        /// <summary>
        /// Switches the editor to the document if needed before replacing, the same way
        /// PerformFindNext does.
        /// </summary>
        private async void PerformReplaceNext(string findJsStr, string replaceJsStr, List<Document> documentStack, Document last, Document current)
        {
            var project = LabelEditorViewModel.Project;
            #region Transition to 1st Execution Branch condition
            if (project.Documents.IndexOf(current) != project.Documents.IndexOf(this.BaseViewModel.SelectedDocument))
            {
                this.BaseViewModel.SelectedDocument = current;
                this.BaseViewModel.PerformChangeDocument(current, async () =>
                {
                    this.BaseViewModel.EnableEditor();
                    DoReplace(documentStack, current, last, findJsStr, replaceJsStr);
                });
                return;
            }


            #endregion
            //1nd Execution Branch
            DoReplace(documentStack, current, last, findJsStr, replaceJsStr);
           
        }

        /// <summary>
        /// Sends the replace script for the current document. The continuation has no scheduler
        /// given, and it passes the response to UpdateDocumentStateCompleted.
        /// </summary>
        protected void DoReplace(List<Document> documentStack, Document current, Document last, string findJsStr, string replaceJsStr)
        {
            var jsonCurrent = brilaRixSerializer.Serialize(current);

            var response = this.BaseViewModel.WebBrowser.EvaluateScriptAsync(
                $"PND.esm.utils.Communicator.replace({jsonCurrent}, {findJsStr},{replaceJsStr},{(SelectedResult == null ? "undefined" : SelectedResult.Origin)});");

            response.ContinueWith( t =>
            {
                if (t.IsCompleted)
                {
                    this.BaseViewModel.UpdateDocumentStateCompleted(response, documentFromJs =>
                    {
                        //If there was not match in document perform next one
                        if (documentFromJs == null && !current.Equals(last))
                        {
                            PerformReplaceNext(findJsStr, replaceJsStr, documentStack, last, documentStack[documentStack.IndexOf(current) + 1]);
                            return;
                        }
                        // The model document is overwritten with the edited state returned by the
                        // script.
                        this.BaseViewModel.SyncDocumentWithJS(current, documentFromJs);
                    });
                }
            });
        }

        /// <summary>
        /// Every document's replaceAll script is started at once. Each response is synced back into
        /// the model document whose serialized form it was given.
        /// </summary>
        public async void ReplaceAll()
        {
            var jsonFindPart = PrepareTextPart(FindValue);
            var jsonReplacePart = PrepareTextPart(ReplaceValue);

            /*
             * Replace text mechanism:
             * 1. Perform replace all operation on each document
             * 2. Sync edited document with web editor
             */
            SyncDocument(async () =>
            {
                foreach (var doc in LabelEditorViewModel.Project.Documents)
                {
                    var jsonDocument = brilaRixSerializer.Serialize(doc);
                    var response = this.BaseViewModel.WebBrowser.EvaluateScriptAsync($"PND.esm.utils.Communicator.replaceAll({jsonDocument}, {jsonFindPart},{jsonReplacePart});");
                    response.ContinueWith(jsResponse =>
                    {
                        this.BaseViewModel.UpdateDocumentStateCompleted(jsResponse,documentFromJs =>
                        {
                            this.BaseViewModel.SyncDocumentWithJS(doc,documentFromJs);
                        });
                    });
                }
            });
        }
        #endregion

        /// <summary>
        /// Does nothing without a selection. Otherwise it opens the result's document when that
        /// differs from the selected one, then highlights the match by its Origin.
        /// </summary>
        public void GoToResult()
        {
            if (SelectedResult != null) {
                var project = LabelEditorViewModel.Project;
                #region Transition to 1st Execution Branch condition
                if (project.Documents.IndexOf(SelectedResult.Document) != project.Documents.IndexOf(this.BaseViewModel.SelectedDocument))
                {
                    this.BaseViewModel.SelectedDocument = SelectedResult.Document;
                    this.BaseViewModel.PerformChangeDocument(SelectedResult.Document, () =>
                    {
                        this.BaseViewModel.EnableEditor();
                        this.BaseViewModel.WebBrowser.EvaluateScriptAsync($"PND.esm.utils.Communicator.selectText({SelectedResult.Origin});");
                    });
                    return;
                }
                #endregion
                //1st Execution Branch
                this.BaseViewModel.WebBrowser.EvaluateScriptAsync($"PND.esm.utils.Communicator.selectText({SelectedResult.Origin});");
            }
        }

        private void SyncDocument(Action action)
        {
            // The editor state is pulled into the model on every call. The flag is only true
            // while the action started after a pull is running.
            if (SyncDocumentStatus)
            {
                action();
                return;
            }

            // The document is captured before the asynchronous pull, so the editor state is
            // written to the document that was open when the call started.
            var documentToChange = this.BaseViewModel.SelectedDocument;
            this.BaseViewModel.GetUpdatedDocumentState(documentFromJs =>
            {
                this.BaseViewModel.SyncDocumentWithJS(documentToChange, documentFromJs);
                // The flag is cleared once the action returns. Callbacks the action starts
                // asynchronously later find it false and pull again.
                SyncDocumentStatus = true;
                action();
                SyncDocumentStatus = false;
            });
        }
    }

    /// <summary>
    /// One search match as returned by the browser script. Document is not read from the JSON here;
    /// PrepareResults assigns it.
    /// </summary>
    public class FindResultWrapper
    {
        [JsonProperty("pageNumber")]
        public virtual String PageNumber { get; set; }

        [JsonProperty("labelNumber")]
        public virtual String LabelNumber { get; set; }

        [JsonProperty("textContent")]
        public virtual String TextContent { get; set; }

        [JsonProperty("searchPtrIndex")]
        public virtual int SearchPtrIndex { get; set; }


        /// <summary>
        /// Raw text that is inserted directly into later scripts as a pointer argument, so it must
        /// already be valid script syntax.
        /// </summary>
        [JsonProperty("origin")]
        public virtual String Origin { get; set; }

        public Document Document {get;set;}
    }
}
