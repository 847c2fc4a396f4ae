/*
 * Runs the label editor's file and document commands: saving the project to a .pemx file,
 * renaming, switching format, removing documents, rotating the view, running the format wizard,
 * importing tabular data, closing the editor, and saving formats or templates. Commands that need
 * the live label content pull it from the embedded Chromium editor (flush, read, sync) or query it
 * by script, and they push results back through generated JavaScript calls. Dialogs are shown
 * through DevExpress dialog services with UICommand lists, and validation runs inside
 * DelegateCommand handlers that set CancelEventArgs.Cancel to keep a dialog open. State shared
 * across these members includes Project, SelectedDocument, EditorState flags such as IsDirty and
 * IsBusy, the NHibernate Session and AppManager.Instance. Closing chains CloseWithResult,
 * SaveProject and ProjectSavedBeforeClose, so a dirty project closes only after a successful save
 * or an explicit discard.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.IO;
using System.Windows.Threading;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.UI;
using BrilaRix.PrintDoc;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using BrilaRix.Runtime;
using Newtonsoft.Json.Linq;
using NHibernate.Hql.Ast;
using Microsoft.Win32;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using Newtonsoft.Json;
using System.Threading.Tasks;
using CefSharp;
using CefSharp.Wpf;
using Formatting = Newtonsoft.Json.Formatting;
using DevExpress.Xpf.Editors;
using NHibernate.Linq;
using Label = BrilaRix.Model.Label;
using System.Reflection.Emit;
using System.ComponentModel.DataAnnotations.Schema;
using NHibernate.Impl;
using System.Diagnostics.Eventing.Reader;
using DevExpress.Xpf.Core;
using System.Xml.Schema;
using System.Printing;
using System.Web.Caching;
using BrilaRix.Model.DocumentNs;
using Group = BrilaRix.Model.DocumentNs.Group;

namespace BrilaRix.ViewModel
{
    public partial class LabelEditorViewModel : BaseViewModel, DevExpress.Mvvm.ISupportNavigation, DevExpress.Mvvm.ISupportParameter
    {
        /// <summary>
        /// Returns false without writing anything when the user declines the newer-version warning
        /// or cancels the file dialog. Otherwise it returns the result reported by
        /// _fileManager.SaveProject. The optional callback is invoked with that result only on
        /// paths that reach the actual save.
        /// </summary>
        public bool SaveProject(bool saveAs, Action<bool> projectSavedBeforeClose = null)
        {
            // A null Version skips the check, so a project with no recorded version is saved
            // without any warning.
            if (Project.Version != null)
            {
                AppVersion projectFileVersion = new AppVersion(Project.Version);
                
                // CompareTo below zero means the running application is older than the version
                // stored in the project. The user must then confirm with Yes, and any other answer
                // aborts with false.
                if (FileManager.Instance.AppVersion.CompareTo(projectFileVersion) < 0)
                {
                    if (MessageBoxService.Show(Resources.Localization.Messages.Resources.ProjectHigherVersionSaveWarning, "Warning", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
                
            }
            
            Document currentDocument = SelectedDocument;
            
            // The browser editor holds the live label content. Flush runs before GetDocument so
            // that pending edits are included, and the sync step then copies them into the
            // selected document before it is serialized.
            var jsToEditorWrapper = new JsLabelEditorWrapper(WebBrowser);
            jsToEditorWrapper.Flush();
            Document labelsFromBrowser = jsToEditorWrapper.GetDocument();
            
            //sync js document with current and editor
            SyncDocumentWithJS(currentDocument, labelsFromBrowser);
            
            string fileName = Project.Name;
            // The dialog is shown on Save As, when there is no name yet, or when the stored name
            // no longer points to an existing file, for example after the file was moved or
            // deleted.
            if (saveAs || String.IsNullOrWhiteSpace(Project.Name) || !new FileInfo(Project.Name).Exists)
            {
                var saveFileDialog = new SaveFileDialog
                {
                    DefaultExt = ".pemx", 
                    Filter = "BrilaRix+ Files (*.pemx)|*.pemx",
                    InitialDirectory = LandingPageViewModel.GetOpenLabelsDirectory()
                };

                if (saveFileDialog.ShowDialog() == true)
                {
                    fileName = saveFileDialog.FileName;
                    FileInfo fileInfo = new FileInfo(fileName);

                    // Remembers the folder the user chose as the application's last directory.
                    if (fileInfo.Directory != null)
                    {
                        AppManager.Instance.LastDirectory = fileInfo.Directory.FullName;
                        saveFileDialog.InitialDirectory = AppManager.Instance.LastDirectory;
                    }
                    
                }
                else
                {
                    return false;
                }
            }
            
            // The project name doubles as the full file path, which later saves use in the
            // existence check above.
            Project.Name = fileName;

            // Save As writes an unprotected copy: the lock state and password are cleared before
            // the file is written.
            if (saveAs)
            {
                ProjectProtectionState.IsLocked = false;
                Project.Password = null;
            }

            // FileLocked is passed along with the file name and project. When it is invoked, it
            // shows a message and switches the application to read-only.
            bool result = _fileManager.SaveProject(fileName, Project, FileLocked);

            // The file is added to the recent list and saved even when the save result is false.
            RecentFiles.Add(fileName);
            RecentFiles.Save();

            // Only a successful save records the project name, leaves read-only mode and clears
            // the dirty flag, so after a failed save the close prompt still appears.
            if (result)
            {
                AppManager.Instance.ProjectName = fileName;
                AppManager.Instance.ReadOnly = false;
                
                EditorState.IsDirty = false;
            }
            
            IsBackstageOpen = false;

            // The callback receives the save result.
            if (projectSavedBeforeClose != null)
            {
                projectSavedBeforeClose(result);
            }

            // Returns the save result, and CloseWithResult treats false as not closing.
            return result;
        }
        
        /// <summary>
        /// Informs the user and puts the application into read-only mode. It mirrors FileLocked but
        /// uses a message for a file already open in another instance.
        /// </summary>
        public void FileOpenLocked()
        {
            MessageBoxService.Show(Resources.Localization.Messages.Resources.FileOpenedInAnotherInstance, "", MessageBoxButton.OK);
            AppManager.Instance.ReadOnly = true;
        }

        public void FileLocked()
        {
            MessageBoxService.Show(Resources.Localization.Messages.Resources.SavingLockedFile, "", MessageBoxButton.OK);
            AppManager.Instance.ReadOnly = true;
        }

        /// <summary>
        /// <code>RenameDocument</code> command is register via <code>DelegateCommand</code>
        /// Is executed when <code>IsEnabled</code> and <code>CanExecute</code> are set.
        /// Is not registered as async command due to simplicity.
        /// <param name="document">Document that is to be removed, should be same as <code>SelectedDocument</code></param>
        /// </summary>
        public void RenameDocument(Document document)
        {
            // The dialog model starts with the current name, so confirming without edits leaves
            // the document untouched.
            RenameDocumentViewModel model = ViewModelSource.Create(() => new RenameDocumentViewModel(document.Name));
            
            string title = Resources.Localization.Controls.Resources.RenameDocument;
            
            UICommand renameDocumentCommand = new UICommand()
            {
                Caption = Resources.Localization.Controls.Resources.Rename,
                IsCancel = false,
                IsDefault = true,
                Command = new DevExpress.Mvvm.DelegateCommand<System.ComponentModel.CancelEventArgs>(
                    executeMethod: z =>
                    {
                        // Names must be unique among the project's documents. The document being
                        // renamed is excluded by RuntimeId so that keeping its own name is not a
                        // clash. The comparison uses Equals and is case-sensitive. Setting Cancel
                        // keeps the dialog open so another name can be entered.
                        if (Project.Documents.FirstOrDefault(x => x.Name.Equals(model.DocumentName) && !x.RuntimeId.Equals(document.RuntimeId)) != null)
                        {
                            MessageBoxService.Show(Resources.Localization.Messages.Resources.DocumentWithSuchNameAlreadyExists);
                            z.Cancel = true;
                        }
                    },
                    canExecuteMethod: x =>
                    {
                       // An empty name disables the Rename button; a name of only spaces still
                       // passes this check.
                       return !String.IsNullOrEmpty(model.DocumentName);
                    }
                )
            };
                
            // cancelCommand is a shared field that other dialogs in this class also offer.
            List<UICommand> commands = new List<UICommand> { renameDocumentCommand, cancelCommand};

            UICommand selectedCommand = RenameDocumentDialogService.ShowDialog(commands, title, model);

            if (selectedCommand == renameDocumentCommand)
            {
                // The dirty flag is raised only when the name actually changed.
                if(!model.DocumentName.Equals(document.Name))
                {
                    EditorState.IsDirty = true;
                    document.Name = model.DocumentName;
                }
            } 
        }

        /// <summary>
        /// Opens dialog to change format of selected document
        /// </summary>
        public void SwitchFormatDialog()
        {

            // The dialog opens on the template list when the current format is a template, and on
            // the plain format list otherwise.
            ShowFormatOptions switchFormat = SelectedDocument.Format.Template ?  ShowFormatOptions.Templates : ShowFormatOptions.Formats;

            AddDocumentViewModel model = ViewModelSource.Create(() => new AddDocumentViewModel(switchFormat));
            
            DelegateCommand<CancelEventArgs> cmd = new DelegateCommand<CancelEventArgs>(
                x =>
                { 
                    // Loads the chosen format by both name and printer type together with its
                    // PrinterType; First throws if no row matches.
                    Format format = Session.Query<Format>().Include(f => f.PrinterType).First(f => f.Name.Equals(model.Format.Name) && f.PrinterType.Name.Equals(model.Format.PrinterType.Name));
                    FormatUtil formatUtil = FormatUtil.GetInstance();
                    // ValidateSwitchFormat decides whether moving from the current printer type to
                    // the chosen one is allowed. A rejected switch shows an error and keeps the
                    // dialog open.
                    if (!formatUtil.ValidateSwitchFormat(format.PrinterType.Name, SelectedDocument.Format.PrinterType.Name))
                    {
                        MessageBoxService.Show(Resources.Localization.Messages.Resources.SwithEmbosserType, BrilaRix.Resources.Localization.Controls.Resources.ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                        x.Cancel = true;
                    }
                },
                x => model.Format != null,
                false
            );

            // Any property change on the model re-queries canExecute, which enables the Switch
            // button once a format is selected.
            model.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
            {
                cmd.RaiseCanExecuteChanged();
            };

            UICommand okWighCmd = new UICommand()
            {
                Caption = Resources.Localization.Controls.Resources.Switch,
                IsCancel = false,
                IsDefault = true,
                Command = cmd
            };

            List<UICommand> commands = new List<UICommand> { okWighCmd, cancelCommand };

            string title = BrilaRix.Resources.Localization.Controls.Resources.SwitchFormat;

            UICommand selectedCommand = AddDocumentDialogService.ShowDialog(commands, title, model);
            // The printer-type check runs again after the dialog closes because a double-click can
            // pick a format without going through the command. Cancelling skips the error.
            if (model.Format != null && model.Format.PrinterType != null)
            {
                if (!FormatUtil.GetInstance().ValidateSwitchFormat(model.Format.PrinterType.Name, SelectedDocument.Format.PrinterType.Name) && selectedCommand != cancelCommand)
                {
                    MessageBoxService.Show(Resources.Localization.Messages.Resources.SwithEmbosserType, BrilaRix.Resources.Localization.Controls.Resources.ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // The format is applied when either the Switch button or a double-click on a
                // format closed the dialog.
                if (selectedCommand == okWighCmd || model.DoubleClicked)
                {
                    SwitchFormat(model.Format.Name, model.Format.PrinterType.Name);
                }
            }
        }

        /// <summary>
        /// Switch document format and normalizes old document to new one
        /// </summary>
        /// <param name="newFormat">New format name</param>
        public void SwitchFormat(string newFormat, string printerName)
        {
            // Nothing happens for an empty name, or when both the format name and the printer type
            // already match the selected document.
            if (string.IsNullOrEmpty(newFormat))
            {
                return;
            }
            
            if (SelectedDocument.Format.Name.Equals(newFormat) && SelectedDocument.Format.PrinterType.Name.Equals(printerName))
            {
                return;
            }
            
            Format format = Session.Query<Format>().Include(x => x.PrinterType).First(x => x.Name.Equals(newFormat) && x.PrinterType.Name.Equals(printerName));

            // The editor is marked busy and the document list disabled while the updated document
            // is obtained. EnableEditor at the end of the callback reverses this.
            DisableEditor();
            GetUpdatedDocumentState(delegate(Document updatedDocument)
            {
                // Trailing empty labels are trimmed before the new format is attached.
                NormalizeDocumentLabels(updatedDocument.Labels, updatedDocument.Groups);
                updatedDocument.Format = format;

                updatedDocument.Format.DynamicHeight = true;
                updatedDocument.DoPerformAutocalc = true;
                // Clearing Id and issuing a new RuntimeId gives the switched document a new
                // identity, separate from the one it had under the old format. The TableInfo and
                // localization ids are cleared for the same purpose.
                updatedDocument.Id = null;
                updatedDocument.RuntimeId = Guid.NewGuid().ToString();

                if (updatedDocument.TableInfo != null)
                {
                    updatedDocument.TableInfo.Id = null;
                }

                try
                {
                    // The localization is matched on the document's selected language, the new
                    // format name and the printer type. When nothing matches, First throws and the
                    // empty catch leaves the previous localization in place.
                    DocumentLocalization documentLocalizationFromDb = Session.Query<DocumentLocalization>().Include(x => x.DocumentColumnLocalizations).First(x => x.LanguageResourceName.Equals(updatedDocument.SelectedLanguageResourceName) && x.DocType.Equals(format.Name) && x.EmbosserType.Equals(format.PrinterType.Name));
                    updatedDocument.DocumentLocalization = documentLocalizationFromDb;
                }
                catch (Exception)
                {
                    
                }
    
                // This applies to either the freshly loaded localization or the one kept from
                // before.
                if (updatedDocument.DocumentLocalization != null)
                {
                    updatedDocument.DocumentLocalization.Id = null;
                }
   
                // Developer tools open automatically only while a debugger is attached.
                if (Debugger.IsAttached)
                {
                    (WebBrowser as ChromiumWebBrowser).ShowDevTools();
                }
                
                AddDocumentToEditor(updatedDocument); //show
                EnableEditor();
            }
            );
        }

        /// <summary>
        /// Trims trailing empty labels. Walking from the end, it stops at the first label that has
        /// inline content or floating objects, or whose index appears in any group, and removes
        /// every label after it. Example: with five labels, content only at index 1 and no groups,
        /// the loop sets firstIgnored to 4, 3 and then 2, stops at 1, and RemoveRange(2, 3) leaves
        /// labels 0 and 1. A null entry counts as empty unless it is grouped.
        /// </summary>
        private static void NormalizeDocumentLabels(List<Label> documentLabels, List<Group> groups)
        {
            // int.MaxValue means nothing is to be removed. It stays at that value when the list is
            // empty or the last label is kept.
            int firstIgnored = int.MaxValue;

            for (int i = documentLabels.Count - 1; i >= 0; --i)
            {
                if ((documentLabels[i] != null && (documentLabels[i].InlineContent != null || documentLabels[i].FloatingObjects != null))
                    ||
                    (groups != null && groups.Any(g => g.LabelIdxs.Contains(i))))
                {
                    break;
                }
                
                firstIgnored = i;
            }
            
            if (firstIgnored < documentLabels.Count)
            {
                documentLabels.RemoveRange(firstIgnored, documentLabels.Count - firstIgnored);
            }
        }

        /// <summary>
        /// Counterpart of DisableEditor: clears the busy flag and re-enables the document list.
        /// </summary>
        public void EnableEditor()
        {
            EditorState.IsBusy = false;
            ListEnabled = true;
        }

        private void DisableEditor()
        {
            EditorState.IsBusy = true;
            ListEnabled = false;
        }

        /// <summary>
        /// <code>RemoveDocument</code> command is register <code>DelegateCommand</code>
        /// Is executed when <code>IsEnabled</code> and <code>CanExecute</code> are set.
        /// Is not registered as async command due to simplicity.
        /// <param name="document">Document that is to be removed, should be same as <code>SelectedDocument</code></param>
        /// </summary>
        public void RemoveDocument(Document document)
        {
            RemoveDocument(document, false);
        }

        /// <summary>
        /// Deleting requires at least two documents; with exactly one, an error explains that a
        /// project must keep a document. suppressWarning skips the confirmation, and a null
        /// document with several present does nothing.
        /// </summary>
        private void RemoveDocument(Document document, bool suppressWarning)
        {
            if (document != null && InProjectDocuments.Count > 1)
            {
                MessageBoxResult res = MessageBoxResult.None;
                if (!suppressWarning)
                {
                    res = MessageBoxService.Show(Resources.Localization.Messages.Resources.DeleteCurrentDocument, Resources.Localization.Controls.Resources.DeleteDocument, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                }

                if (suppressWarning || res == MessageBoxResult.Yes)
                {
                    if (SelectedDocument == document)
                    {
                        // When the selected document is deleted, the selection moves to its left
                        // neighbour, or to the second document if the deleted one was first.
                        // Example: deleting index 2 selects index 1, and deleting index 0 selects
                        // index 1, which becomes index 0 after the removal.
                        int deletedDocumentIndex = InProjectDocuments.IndexOf(document);
                        if (deletedDocumentIndex > 0)
                        {
                            deletedDocumentIndex--;
                        }
                        else if (deletedDocumentIndex == 0)
                        {
                            deletedDocumentIndex++;
                        }
                        SelectedDocument = InProjectDocuments[deletedDocumentIndex];
                        // The printer type and its collection view are refreshed so that the
                        // printer-type UI matches the newly selected document.
                        DocumentPrinterType = SelectedDocument.Format.PrinterType.Name;
                        PrinterTypesCollectionView.Refresh();
                    }
                    // The document is removed from both the visible list and the project's own
                    // document list.
                    InProjectDocuments.Remove(document);
                    Project.Documents.Remove(document);
                }
            }
            else if (InProjectDocuments.Count == 1)
            {
                MessageBoxService.Show(Resources.Localization.Messages.Resources.ProjectMustHaveDocument, Resources.Localization.Controls.Resources.ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// <code>RotateView</code> rotate label view by angle value.
        /// </summary>
        /// <param name="angle">Rotate angle in degrees</param>
        public void RotateView(int angle)
        {
            // A WPF LayoutTransform rotates the browser control itself. Rotate then passes the
            // same angle in degrees to the editor as a string.
            RotateTransform transform = new RotateTransform(angle);
            ChromiumWebBrowser browser = (ChromiumWebBrowser)WebBrowser;
            TransformGroup group = new TransformGroup();
            group.Children.Add(transform);
            browser.LayoutTransform = group;


            Rotate(angle.ToString());
           
            //when angle is changed from js (i.e. User rotated the view) - SelectedDocument.Format.RotationAngle does not change because for JS it is transparent
            //in order to make SelectedDocument.Format.RotationAngle to reiterate actual angle, value should be changed here  
            if (SelectedDocument != null && SelectedDocument.Format.RotationAngle != angle)
            {
                SelectedDocument.Format.RotationAngle = angle;
            }
        }

        /// <summary>
        /// Shows the developer tools of the embedded browser.
        /// </summary>
        public void ShowDevTools()
        {
            WebBrowser.ShowDevTools();
        }

        // important to make three-state checkbox togglable
        // between true and null
        public void HandleCheckState(BarCheckItem check)
        {
            // Clicking a three-state item moves it from true to null and from null to false.
            // Forcing false back to true here makes the item alternate between true and null and
            // never rest on false.
            if (check.IsChecked.HasValue && check.IsChecked.Value == false)
            {
                check.IsChecked = true;
            }
        }

        public void ShowWizards()
        {
            WizardViewModel model = ViewModelSource.Create(() => new WizardViewModel());

            string title = Resources.Localization.Controls.Resources.WizardLabelFormatSelection;
            
            DialogServiceExtensions.ShowDialog(WizardDialogService, null, title, model);
            
            // Nothing is added unless the wizard finished.
            if (model.FinishClicked)
            {
                string formatName = model.SelectedFormat.FormatName;
                // The format is looked up by name only, so the first match is used whatever its
                // printer type. A missing format reports its name in an error.
                Format format = Session.Query<Format>().Include(f => f.PrinterType)
                    .FirstOrDefault(f => f.Name.Equals(formatName));
                if (format == null)
                {
                    string errorMessage = String.Format(Resources.Localization.Messages.Resources.FormatNotFound, formatName);
                    MessageBoxService.Show(errorMessage, Resources.Localization.Controls.Resources.CreateProject,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    // A template format yields a document built from the template, and any other
                    // format an empty document. Both then get a dynamic height and autocalc, as in
                    // SwitchFormat.
                    Document doc = format.Template ?
                        CreateDocumentFromTemplate(format) :
                        GenerateEmptyDocument(format);

                    doc.Format.DynamicHeight = true;
                    model.NormalizeDocument(doc);
                    doc.DoPerformAutocalc = true;
                    AddDocumentToEditor(doc, false);
                }
            }
        }

        /// <summary>
        /// Opens dialog that allows user to open .csv or .xlsx file and map columns from file to columns of the label.
        /// After mapping is completed, label is populated with data from selected file.
        /// </summary>
        public void DataImport()
        {
            // When series data change is disabled, the import runs with no previously selected
            // series. Otherwise the editor is first asked for its selected series, and the import
            // continues on CurrentScheduler once the script completes.
            if (!EditorState.SeriesDataChange.IsEnabled)
            {
                PerformDataImport(null);
                return;
            }

            WebBrowser.EvaluateScriptAsync("PND.esm.utils.Communicator.getSelectedSeries();")
                .ContinueWith(t =>
                {
                    PerformDataImport(t);
                }, CurrentScheduler);
        }

        private void PerformDataImport(Task<JavascriptResponse> jsResponse)
		{
			Series oldSelectedSeries = null;

            // A null or faulted task leaves oldSelectedSeries null. On success a null result
            // becomes the string "null"; on failure the error message is what reaches the
            // deserializer.
            if (jsResponse != null && !jsResponse.IsFaulted)
            {
                JavascriptResponse response = jsResponse.Result;
                string result = (string)(response.Success ? response.Result ?? "null" : response.Message);
                oldSelectedSeries = brilaRixSerializer.Deserialize<Series>(result);
            }

            DataImportViewModel dataImportViewModelTemp = ViewModelSource.Create(() => new DataImportViewModel(SelectedDocument.Format));
            // The across-tables flag is copied from the editor state and, when set, also marked on
            // the series' TableInfo.
            dataImportViewModelTemp.IsAcrossTableEnebled = EditorState.SeriesAcrossTablesInsert.IsEnabled;
			
            if (dataImportViewModelTemp.IsAcrossTableEnebled)
            {
                dataImportViewModelTemp.Series.TableInfo.AcrossTables = true;
            }

            string title = Resources.Localization.Controls.Resources.Import;

            // OpenFile lets the user pick the data file. Data stays null when nothing was loaded,
            // and the mapping dialog is then skipped.
            dataImportViewModelTemp.OpenFile(MessageBoxService);
            
            if (dataImportViewModelTemp.Data != null)
            {
                DialogServiceExtensions.ShowDialog(DataImportDialogService, null, title, dataImportViewModelTemp);

                if (dataImportViewModelTemp.FinishClicked)
                {
                    List<string> serializedData = dataImportViewModelTemp.GenerateLabelsData(dataImportViewModelTemp.DataImportGrid);

                    // The validator is chosen by the current printer type. A failed check stops
                    // the import before anything reaches the editor, and for embosser printers any
                    // unsupported characters are stripped from the data.
                    EmbosserFontValidator embosserFontValidator = EmbosserFontValidator.Instance(SelectedDocument.Format.PrinterType.Name);

                    if (!embosserFontValidator.ValidateEmbosserUnavailableChars(SelectedDocument, serializedData, MessageBoxService))
                    {
                        return;
                    }

                    if (IsEmbosser(SelectedDocument.Format.PrinterType.Name))
                    {
                        serializedData = embosserFontValidator.RemoveUsuportedChars(serializedData);
                    }

                    string formatSerialized = brilaRixSerializer.Serialize(dataImportViewModelTemp.Format);
                    string serializedDataSerialized = brilaRixSerializer.Serialize(serializedData);
                    // Default mode is "into"; InsertAfter takes priority over InsertBefore when
                    // both are set.
                    string insertIntoOrAfterOrBefore = "into";
                    if (dataImportViewModelTemp.InsertAfter)
                    {
                        insertIntoOrAfterOrBefore = "after";
                    }
                    else if (dataImportViewModelTemp.InsertBefore)
                    {
                        insertIntoOrAfterOrBefore = "before";
                    }

					string seriesSerialized = brilaRixSerializer.Serialize(dataImportViewModelTemp.Series);

                    // Arguments are the include-empty flag, the quoted mode, the format JSON and
                    // the data JSON. Series JSON follows when importing across tables or when
                    // CellCnt is above zero, otherwise the literal undefined. The old series Uid
                    // is appended in quotes only when it is known. Example: no empty cells,
                    // InsertAfter, no cells, no old series gives
                    // importData(false,'after',format,data,undefined);
                    string js = "PND.esm.utils.Communicator.importData(" + (dataImportViewModelTemp.IncludeEmptyCells ? "true" : "false") + ",'" + insertIntoOrAfterOrBefore + "'," + formatSerialized + "," + serializedDataSerialized
                                + ((dataImportViewModelTemp.IsAcrossTableEnebled || (EditorState.CellCnt != null && EditorState.CellCnt.Value > 0)) ? ("," + seriesSerialized) : ",undefined")
								+ (oldSelectedSeries != null ? ",'" + oldSelectedSeries.Uid + "'" : "") + ");";

                    // The script is sent without reading any result back.
                    WebBrowser.ExecuteScriptAsync(js);
                }
            }
        }

        /// <summary>
        /// Saves current project and closes the editor
        /// </summary>
        public void SaveAndClose()
        {
            // Closing happens inside the callback, which navigates away only when the save
            // succeeded. A declined or cancelled save returns before the callback is reached, so
            // the editor stays open.
            SaveProject(false, ProjectSavedBeforeClose);
        }

        /// <summary>
        /// Close editor by navigating to Landing page
        /// </summary>
        public void Close()
        {
            // Teardown order: navigate away, clear the dirty flag, release the project through the
            // file manager, then dispose the browser, which is not usable afterwards.
            if (CloseWithResult())
            {
                NavigateToLandingPage();
                EditorState.IsDirty = false;
                FileManager.Instance.CloseProject(Project);
                WebBrowser.Dispose();
            }
        }
        
        private void NavigateToLandingPage()
        {
            // The close-notification handler is unregistered before navigating so that this view
            // model stops receiving close requests.
            Messenger.Default.Unregister<NotificationMessage<CancelEventArgs>>(this, CloseAction());
            NavigationService.Navigate("LandingPageView", null, MainViewModel);
        }

        public bool CloseWithResult()
        {
            // The overflow window is closed in every case; a clean project then returns true
            // without any prompt.
            CloseOverflowWindow();

            if (EditorState.IsDirty)
            {
                string msg = Resources.Localization.Messages.Resources.DiscardUnsavedChanges;

                List<UICommand> commands = new List<UICommand> { saveCommand, donotSaveCommand, cancelCommand};
                CustomMessageBoxViewModel wizardCancelWarningMessageBoxModel = ViewModelSource.Create(() => new CustomMessageBoxViewModel(msg));

                // A three-way prompt: "do not save" discards and clears the dirty flag, "save"
                // depends on the save result, and cancel or dismissing the prompt returns false.
                UICommand uiCommand = CustomMessageBoxView.ShowDialog(commands, "", wizardCancelWarningMessageBoxModel);

                if (uiCommand == donotSaveCommand)
                {
                    EditorState.IsDirty = false;
                    return true;
                }
                else if (uiCommand == saveCommand)
                {
                    // Closing goes ahead only when SaveProject returns true, which it does only
                    // when the project was saved.
                    if (SaveProject(false, ProjectSavedBeforeClose))
                    {
                        return true;
                    }
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Callback function that is called after current project has been saved.
        /// The editor is closed, Landing page is shown
        /// </summary>
        public void ProjectSavedBeforeClose(bool saved)
        {
            CloseOverflowWindow();

            // Only after a successful save is the project file stream flushed and closed and the
            // landing page shown. After a failed save the editor stays open.
            if (saved)
            {
                Project.FileStream.Flush();
                Project.FileStream.Close();
                NavigateToLandingPage();
            }
        }

        public void ShowFavoriteFormatsDialog()
        {
            FavoriteFormatsViewModel model = ViewModelSource.Create(() => new FavoriteFormatsViewModel());
            
            List<UICommand> commands = new List<UICommand> { okCommand, cancelCommand};
            
            string title = Resources.Localization.Controls.Resources.SelectFavoriteFormats;
            
            UICommand selectedCommand = FavoriteFormatsDialogService.ShowDialog(commands, title, model);

            // Both collections are rebuilt from FavoriteFormatList whichever button closed the
            // dialog, split by IsTemplate into formats and templates.
            FavoriteFormats = new ObservableCollection<FavoriteFormat>(FavoriteFormatList.Instance.Where(f=> f.IsTemplate == false));
            FavoriteTemplates = new ObservableCollection<FavoriteFormat>(FavoriteFormatList.Instance.Where(f=> f.IsTemplate == true));
        }
        
        /// <summary>
        /// Opens Dialog wind to save current document's formatting as custom format.
        /// If such format have been previously saved as custom, SaveAsFormatDialog shows warning and proceeds with saving to db/format.xml.
        /// If format name have been changed in <code>SaveFormatDialog</code> then new format will be saved, otherwise old format will be updated/overwritten.
        /// </summary>
        public void SaveAsFormatDialog()
        {
            // The name is temporarily given an "_" plus the localized Custom suffix so that the
            // proposed custom format differs from the original.
            string formatNameBackUp = SelectedDocument.Format.Name; 
            if(SelectedDocument.Format != null)
            {
                SelectedDocument.Format.Name += "_" + Resources.Localization.Controls.Resources.Custom;
            }

            // The serialize and deserialize round trip produces a separate Format object. Clearing
            // Id and every template field turns it into a plain non-template format.
            string serializedFormat = brilaRixSerializer.Serialize(SelectedDocument.Format);
            Format deserializedFormat = brilaRixSerializer.Deserialize<Format>(serializedFormat);
            deserializedFormat.Id = null;
            deserializedFormat.Template = false;
            deserializedFormat.TemplateDocument = null;
            deserializedFormat.TemplateLabel = null;
            deserializedFormat.TemplatePassword = null;
            SaveFormatDialog(deserializedFormat, Visibility.Visible);

            // The formats XML file is refreshed after the dialog, whatever its outcome.
            OldFormatUtil.Instance.UpdateFormatsXmlFile();

            // A null Id after the dialog is taken to mean the copy was not stored, so the original
            // name is restored. Otherwise the current format keeps the suffixed name.
            if (deserializedFormat.Id == null)
            {
                SelectedDocument.Format.Name = formatNameBackUp;
            }
        }

        public void SaveAsTemplate()
        {
            TemplateViewModel model = ViewModelSource.Create(() => new TemplateViewModel());
            
            // Runs when Save is pressed. It rejects invalid names, blocks names of existing
            // formats that are not system-editable for this printer type, and lets an editable one
            // be overwritten after Yes and, when it has a template password, after the correct
            // password. Every rejection sets Cancel so that the dialog stays open.
            DelegateCommand<CancelEventArgs> cmd = new DelegateCommand<CancelEventArgs>(
                (x)=>{
                    Document currentDocument = SelectedDocument;
                    Document templateDocument = GenerateTemplateDocument(currentDocument);
                    // The template document and the lookup of an existing format with the same
                    // name and printer type are prepared before the name is validated.
                    Format presentFormat = Session.Query<Format>().FirstOrDefault(f => f.Name.Equals(model.Name) && f.PrinterType.Name.Equals(SelectedDocument.Format.PrinterType.Name));

                    // The pattern requires at least one character and rejects any of <, backslash,
                    // single quote, double quote and >.
                    if (!Regex.Match(model.Name, "^[^<\\\\'\">]+$").Success)
                    {
                        MessageBoxService.Show(Resources.Localization.Messages.Resources.InvalidFormatName, Resources.Localization.Controls.Resources.SaveAsTemplate, MessageBoxButton.OK);
                        x.Cancel = true;
                    }
                    else if (presentFormat != null && !presentFormat.IsSystemEditable())
                    {
                        MessageBoxService.Show(Resources.Localization.Messages.Resources.SystemFormatNameAlreadyExist, Resources.Localization.Controls.Resources.SaveAsTemplate, MessageBoxButton.OK);
                        x.Cancel = true;
                    }
                    else if (presentFormat != null && presentFormat.IsSystemEditable())
                    {
                        MessageBoxResult overwriteResult = MessageBoxService.Show(Resources.Localization.Messages.Resources.TemplateNameAlreadyExist, Resources.Localization.Controls.Resources.SaveAsTemplate, System.Windows.MessageBoxButton.YesNo);
                        if (overwriteResult == MessageBoxResult.Yes)
                        {
                            if (!string.IsNullOrEmpty(presentFormat.TemplatePassword))
                            {
                                String enterPasswordTitle = Resources.Localization.Controls.Resources.EnterPassword;
                                String enterNameFieldButtonText = Resources.Localization.Controls.Resources.OK;

                                if (!EnterPasswordPrompt(presentFormat.TemplatePassword, enterPasswordTitle, enterNameFieldButtonText))
                                {
                                    x.Cancel = true;
                                    return;
                                }
                            }
                            
                            PrepareTemplateToBeSaved(currentDocument,presentFormat, model, templateDocument);
                            // On the overwrite path the session is flushed right after the
                            // template is prepared.
                            Session.Flush();
                        }
                        else
                        {
                            x.Cancel = true;
                        }
                    }
                    else
                    {
                        PrepareTemplateToBeSaved(currentDocument, presentFormat, model, templateDocument);
                    }
                },
                x => IsSaveTemplateAllowed(model), false);
            
            model.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
            {
               cmd.RaiseCanExecuteChanged();
            };

            // This local okCommand hides the shared okCommand field used by other dialogs.
            UICommand okCommand = new UICommand()
            {
                Caption = Resources.Localization.Controls.Resources.Save,
                IsCancel = false,
                IsDefault = true,
                Command = cmd
            };

            List<UICommand> commands = new List<UICommand> { okCommand, cancelCommand };

            DialogServiceExtensions.ShowDialog(TemplateDialogService, commands, Resources.Localization.Controls.Resources.SaveAsTemplate, model);

            // The formats XML file is updated after the dialog closes, whether or not a template
            // was saved.
            OldFormatUtil.Instance.UpdateFormatsXmlFile();
        }
    }
}
