/*
 * Manages placeholders of a label document in two places at once: each command first changes the
 * Document model, then mirrors the change in the embedded browser editor by running a script or a
 * named browser command. Deleting acts directly, while editing and adding first open the dialog
 * service. Every string sent to the browser is turned into JSON and then escaped for a
 * single-quoted JavaScript literal. A placeholder counts as inline when its object ids contain the
 * runtime id of the document's first label, and adding one first detaches that label from any
 * other placeholder.
 */
using CefSharp.Wpf;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using BrilaRix.BrowserInterface;
using BrilaRix.Model;
using BrilaRix.Resources.Localization.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using Dock = System.Windows.Controls.Dock;

namespace BrilaRix.Features.Placeholders
{
    class PlaceholderCommands
    {

        /// <summary>
        /// Shows the edit and add dialogs; its result decides whether a command changes anything.
        /// </summary>
        protected IDialogService EditPlaceholderDialogService;
        public IWpfWebBrowser WebBrowser { get; set; }
        /// <summary>
        /// ShowDialog returns the UICommand instance that closed the dialog, so callers detect
        /// confirmation by comparing the result with this exact field; another instance with the
        /// same caption would not match.
        /// </summary>
        private readonly UICommand okCommand = new UICommand(null, Resources.Localization.Controls.Resources.OK, null, true, false,
            null, true, Dock.Right, default(DialogButtonAlignment), default(AsyncDisplayMode), null, default(GlyphAlignment));
        /// <summary>
        /// Any dialog result other than okCommand, this Cancel button included, leaves the document
        /// untouched.
        /// </summary>
        private readonly UICommand cancelCommand = new UICommand() { Id = System.Windows.MessageBoxResult.Cancel, Caption = Resources.Localization.Controls.Resources.Cancel, IsCancel = true, IsDefault = false };

        public PlaceholderCommands(IDialogService editPlaceholderDialogService, IWpfWebBrowser webBrowser)
        {
            EditPlaceholderDialogService = editPlaceholderDialogService;
            WebBrowser = webBrowser;
        }

        /// <summary>
        /// Removes the placeholder from the model, then from the browser editor; a null item does
        /// nothing.
        /// </summary>
        public void DeletePlaceholder(Document selectedDocument, PlaceholderData item)
        {
            if (item == null)
                return;

            selectedDocument.DeletePlaceholder(item);
            // Example: title O'Neil serializes to "O'Neil" with double quotes, and
            // JavaScriptStringEncode turns that into \"O\'Neil\". That fits inside the '...'
            // literal of the script and is read back by JavaScript as the JSON text "O'Neil".
            string titleToDelete = HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(item.Title));
            WebBrowser.ExecuteScriptAsync($"ZENNETRA.esm.utils.Communicator.getLabelEditorView().executeCommandModelParams('deletePlaceholder',[{{ paramName:'title', json: '{titleToDelete}' }}]);");

            // When the deleted placeholder referenced the first label, every other placeholder on
            // that label is detached too and the browser's inline text is cleared.
            if (IsInlinePlaceholder(selectedDocument, item))
            {
                RemoveInlinePlaceholders(selectedDocument);
                BrowserCommand.SendBrowserCommand(WebBrowser, "clearInlineText");
            }
        }

        /// <summary>
        /// Edits only after OK. The model and the browser get the new title and descriptor from the
        /// dialog view model, and the browser also gets the item as it was before the edit.
        /// </summary>
        public void EditPlaceholder(Document selectedDocument, PlaceholderData item)
        {
            EditPlaceholderDialogViewModel viewModel = ViewModelSource.Create(() => new EditPlaceholderDialogViewModel(item));
            List<UICommand> commands = new List<UICommand>() { okCommand, cancelCommand };
            string title = Resources.Localization.Controls.Resources.Edit;
            if (EditPlaceholderDialogService.ShowDialog(commands, title, viewModel) != okCommand)
                return;

            // Clone the PlaceHolderData object by serializing it and deserializing it again.
            var oldPlaceholderData = JsonConvert.DeserializeObject<PlaceholderData>(JsonConvert.SerializeObject(item));

            // Perform edit on the BrilaRix document and on the Frontend
            selectedDocument.EditPlaceholder(item, viewModel.Title, viewModel.Descriptor);
            string newTitle = HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(viewModel.Title));
            string newDescriptor = HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(viewModel.Descriptor));
            // The pre-edit copy goes to the browser as a whole JSON object under oldObject, next
            // to the new title and descriptor.
            string oldPlaceholderDataJson = HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(oldPlaceholderData));
            WebBrowser.ExecuteScriptAsync($"ZENNETRA.esm.utils.Communicator.getLabelEditorView().executeCommandModelParams('editPlaceholder',[{{ paramName:'title', json: '{newTitle}' }}, {{ paramName:'descriptor', json: '{newDescriptor}' }}, {{ paramName:'oldObject', json: '{oldPlaceholderDataJson}' }}]);");

            // For an inline placeholder, the inline path removes the first label's inline
            // placeholders and then adds the item again to the model and the browser.
            if (IsInlinePlaceholder(selectedDocument, item))
            {
                AddInlinePlaceholder(selectedDocument, item, viewModel);
            }
        }

        /// <summary>
        /// Static so the import code can reuse it. An item is inline when its ObjectIds contain the
        /// first label's RuntimeId, with a null RuntimeId compared as an empty string. Labels must
        /// hold at least one element, since index 0 is read directly.
        /// </summary>
        public static bool IsInlinePlaceholder(Document selectedDocument, PlaceholderData item)
        {
            var id = selectedDocument.Labels[0]?.RuntimeId ?? string.Empty;
            return item.ObjectIds.Contains(id);
        }

        /// <summary>
        /// Creates a fresh placeholder from the Add dialog and binds it to the first label alone,
        /// which makes IsInlinePlaceholder true for it. Nothing changes on Cancel.
        /// </summary>
        public void AddInlinePlaceholderDialog(Document selectedDocument) {
            PlaceholderData item = new PlaceholderData();
            EditPlaceholderDialogViewModel viewModel = ViewModelSource.Create(() => new EditPlaceholderDialogViewModel(item));
            List<UICommand> commands = new List<UICommand>() { okCommand, cancelCommand };
            string title = Resources.Localization.Controls.Resources.Add;
            if (EditPlaceholderDialogService.ShowDialog(commands, title, viewModel) != okCommand)
                return;

            var id = selectedDocument.Labels[0]?.RuntimeId ?? string.Empty;
            item.Descriptor = viewModel.Descriptor;
            item.Title = viewModel.Title;
            item.ObjectIds = new ObservableCollection<string> { id };
            AddInlinePlaceholder(selectedDocument, item, viewModel);
        }

        /// <summary>
        /// Order matters: removing the label's old inline placeholders first leaves this item as
        /// its only inline placeholder once it is added to the model and the browser.
        /// </summary>
        private void AddInlinePlaceholder(Document selectedDocument, PlaceholderData item, EditPlaceholderDialogViewModel vm)
        {
            var id = selectedDocument.Labels[0]?.RuntimeId ?? string.Empty;

            // An already existing inline placeholder must be removed
            RemoveInlinePlaceholders(selectedDocument);

            // Add to BrilaRix document
            selectedDocument.AddInlinePlaceholder(item);

            // Add to frontend
            AddPlaceholderFrontEnd(selectedDocument, vm.Title, vm.Descriptor, id);
            // Sends the title inside a JSON object {"placeholderName": ...}, escaped and wrapped
            // in single quotes as the command argument.
            BrowserCommand.SendBrowserCommand(WebBrowser, "addInlinePlaceholder", "'" + HttpUtility.JavaScriptStringEncode("{\"placeholderName\": " + JsonConvert.SerializeObject(vm.Title) + "}") + "'");
        }

        /// <summary>
        /// Adds the placeholder in the browser only, without touching the model; id names the label
        /// object the placeholder belongs to.
        /// </summary>
        public void AddPlaceholderFrontEnd(Document selectedDocument, string title, string descriptor, string id)
        {
            string titleToAdd = HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(title));
            string descriptorToAdd = HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(descriptor));
            string labelId = HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(id));
            WebBrowser.ExecuteScriptAsync($"ZENNETRA.esm.utils.Communicator.getLabelEditorView().executeCommandModelParams('addPlaceholder',[{{ paramName:'title', json: '{titleToAdd}' }}, {{ paramName:'descriptor', json: '{descriptorToAdd}' }}, {{ paramName:'objectId', json: '{labelId}' }}]);");
        }

        /// <summary>
        /// Highlights or unhighlights, in the browser, every object whose id the placeholder lists:
        /// true picks highlightPlaceholders, false removeHighlightPlaceholders.
        /// </summary>
        public void PlaceholderMouseEvents(PlaceholderData item, bool highlight)
        {
            string function = highlight ? "highlightPlaceholders" : "removeHighlightPlaceholders";
            // Serializes the id collection as a JSON array; for example, ids a and b give
            // ["a","b"].
            string idsParam = JsonConvert.SerializeObject(item.ObjectIds);
            string script = $"ZENNETRA.esm.utils.Communicator.getLabelEditorView().executeCommandModelParams('" + function + $"',[{{ paramName:'ids', json: '{idsParam}' }}]);";
            WebBrowser.ExecuteScriptAsync(script);
        }

        /// <summary>
        /// Copies the editor state's inline-placeholder flag into the document and tells the
        /// browser. Nothing happens when the document, the state or the flag is null, or when the
        /// flag already matches, so repeated calls with one value send a single command.
        /// </summary>
        public void UpdateUseInlinePlaceholders(Document selectedDocument, Model.LabelEditor.EditorState editorState)
        {
            if (selectedDocument == null || editorState == null || editorState.UseInlinePlaceholders == null)
                return;

            bool newValue = editorState.UseInlinePlaceholders.Value;
            if (selectedDocument.UseInlinePlaceholders == newValue)
                return;

            selectedDocument.UseInlinePlaceholders = newValue;
            // bool.ToString gives True or False, so ToLower yields a JSON literal: false becomes
            // '{"useInlinePlaceholders": false}'.
            BrowserCommand.SendBrowserCommand(WebBrowser, "useInlinePlaceholders", "'{\"useInlinePlaceholders\": " + $"{newValue.ToString().ToLower()}" + "}'");
        }

        /// <summary>
        /// Detaches every placeholder from the first label. One that also references other objects
        /// only loses this label's id, while one referencing this label alone is deleted in the
        /// model and in the browser.
        /// </summary>
        private void RemoveInlinePlaceholders(Document selectedDocument)
        {
            string id = selectedDocument.Labels[0].RuntimeId ?? string.Empty;
            // ToList takes a snapshot, so DeletePlaceholder can change the Placeholders collection
            // while the loop runs.
            var inlinePlaceholders = selectedDocument.Placeholders.Where(p => p.ObjectIds.Contains(id)).ToList();

            foreach (var p in inlinePlaceholders)
            {
                if (p.ObjectIds.Count > 1)
                {
                    // An inline placeholder must at least have one reference, multiple references are not allowed
                    p.ObjectIds.Remove(id);
                    // Raised by hand so bindings to the displayed id list refresh after the id is
                    // removed.
                    p.OnPropertyChanged(nameof(p.ObjectIdsDisplay));
                }
                else
                {
                    selectedDocument.DeletePlaceholder(p);
                    BrowserCommand.SendBrowserCommand(WebBrowser, "deletePlaceholder", "'" + HttpUtility.JavaScriptStringEncode("{\"title\": " + JsonConvert.SerializeObject(p.Title) + "}") + "'");
                }
            }
        }
    }
}
