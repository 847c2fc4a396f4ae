/*
 * Turns the label editor's menu, toolbar and dialog actions into script calls on the embedded
 * Chromium page, mostly through SendBrowserCommand, which takes a command name and a JSON argument
 * written as a single-quoted JavaScript string literal. Dialog methods build a child view model,
 * show it through a dialog service with a list of UICommands, and compare the returned command by
 * reference to decide what to send. ComponentInitCompleted takes the Project handed in through
 * Parameter, normalizes its templates, selects the first document and queues UI work on the
 * dispatcher. InitBrowser registers EditorState and an EditorUtils instance with the page before
 * pointing the browser at the local offline page. The font, color and flag handlers check or
 * convert the incoming value before forwarding it, and RefreshData reloads the lookup lists from
 * the NHibernate session.
 */
using CefSharp;
using CefSharp.Wpf;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.CodeView;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model.UI;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Serialization;
using BrilaRix.Runtime.Utils;
using NHibernate.Linq;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Messages = BrilaRix.Resources.Localization.Messages.Resources;

#pragma warning disable CS0108

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter
    {
        public void PrintOffsetDialog()
        {
            // Unit, Left and Top are written back to _printOffset only when the dialog returns
            // okCommand; any other result leaves _printOffset as it was.
            var clonedPrintOffset = ViewModelSource.Create(() => new PrintOffsetViewModel(_printOffset));
            var commands = new List<UICommand> { okCommand, cancelCommand };

            // ShowDialog returns the UICommand that closed the dialog, and it is compared by
            // reference with okCommand.
            if (PrintOffsetDialogService.ShowDialog(commands, Controls.PrintOffset, clonedPrintOffset) == okCommand)
            {
                _printOffset.Unit = clonedPrintOffset.PrintOffset.Unit;
                _printOffset.Offset.Left = clonedPrintOffset.PrintOffset.Offset.Left;
                _printOffset.Offset.Top = clonedPrintOffset.PrintOffset.Offset.Top;
            }
        }

        public void DeleteLabelsDialog()
        {
            var deleteLabelMsg = "";
            List<UICommand> commands;

                // Each button is a separate UICommand instance, and the dialog result is matched
                // against these references below. So deleteObject and deleteLabel, though both
                // captioned Controls.Delete, send different browser commands.
                UICommand deleteContent = new() { Caption = Controls.DeleteContent, IsCancel = false, IsDefault = true };
                UICommand deleteObject = new() { Caption = Controls.Delete, IsCancel = false, IsDefault = true };
                UICommand deleteLabel = new() { Caption = Controls.Delete, IsCancel = false, IsDefault = false };
                UICommand deleteSeries = new() { Caption = Controls.DeleteSeries, IsCancel = false, IsDefault = true };
                UICommand deleteSeriesAndTables = new() { Caption = Controls.DeleteSeriesTables, IsCancel = false, IsDefault = false };
                UICommand deleteCellContent = new() { Caption = Controls.DeleteCellContent, IsCancel = false, IsDefault = true };
                UICommand deleteTable = new() { Caption = Controls.DeleteTable, IsCancel = false, IsDefault = false };

            // LockStructure hides the table and object deletion buttons, and LockContent hides
            // deletion of label content.
            var objectLockMode = EditorState.ObjectLockMode.Value;

                // Cases are tried in order: a series spanning tables, then selected cells (CellCnt
                // > 0), then floating objects or the label itself.
                if (EditorState.DeleteCrossTableSeries.IsEnabled)
                {
                    // In this case the message is used as it stands, with no format arguments.
                    deleteLabelMsg = Messages.DeleteSeriesAcrossTables;

                    commands = new List<UICommand> {
                    deleteSeries,
                    deleteSeriesAndTables,
                    cancelCommand
                };
                }
                else if (EditorState.CellCnt.Value > 0)
                {
                    deleteLabelMsg = Messages.CommonDeleteTemplate;

                    // Buttons are inserted at index 0, so the last one inserted comes first. With
                    // the structure unlocked the order is deleteCellContent, deleteTable,
                    // cancelCommand.
                    commands = new List<UICommand> {
                    cancelCommand
                };

                    // These three strings are passed to the template as format arguments 0, 1 and
                    // 2; an empty string drops that part of the sentence.
                    var contentOr = string.Empty;
                    var content = string.Empty;
                    var tableOr = string.Empty;

                    if (!objectLockMode.LockStructure)
                    {
                    commands.Insert(0, deleteTable);
                    tableOr = " " + Messages.DeleteTable;
                    }

                commands.Insert(0, deleteCellContent);
                content = " " + Messages.DeleteCellContent;

                // The "or" joiner is added only when the table option is offered too. With
                // LockStructure set, the message names only cell content and has no joiner.
                if (!tableOr.Equals(string.Empty))
                {
                    contentOr = " " + Messages.Or + " ";
                }

                deleteLabelMsg = string.Format(deleteLabelMsg,
                    content,
                    contentOr,
                    tableOr);
            }
            else
            {
                // Same template as the cell case, filled with object or label wording instead.
                deleteLabelMsg = Messages.CommonDeleteTemplate;

                commands = new List<UICommand> {
                    cancelCommand
                };

                var andContent = string.Empty;
                var orString = string.Empty;
                var andObject = string.Empty;

                // Floating objects are selected, with or without content.
                if (EditorState.ObjectSelection.Value.WithContentCount > 0
                    || EditorState.ObjectSelection.Value.WithoutContentCount > 0)
                {
                    if (!objectLockMode.LockStructure)
                    {
                        andObject = " " + Messages.DeleteObject;
                        commands.Insert(0, deleteObject);
                    }
                    // deleteContent is inserted after deleteObject, so it comes first. Example:
                    // one object with content, structure unlocked, gives deleteContent,
                    // deleteObject, cancelCommand and the message content phrase, " or ", object
                    // phrase.
                    if (EditorState.ObjectSelection.Value.WithContentCount > 0)
                    {
                        commands.Insert(0, deleteContent);
                        andContent = " " + Messages.DeleteObjectContent;

                        if (!andObject.Equals(string.Empty))
                        {
                            orString = " " + Messages.Or + " ";
                        }
                    }
                }
                else
                {
                    // Nothing is selected, so the choice concerns the whole label. deleteLabel is
                    // not the default button; deleteContent is when it is offered.
                    commands.Insert(0, deleteLabel);
                    andObject =  " " + Messages.DeleteLabel;

                    // With LockContent set, only deletion of the label is offered and the message
                    // has no joiner.
                    if (!objectLockMode.LockContent)
                    {
                        commands.Insert(0, deleteContent);
                        andContent = " " + Messages.DeleteLabelContent;
                        orString = " " + Messages.Or + " ";
                    }

                }

                deleteLabelMsg = string.Format(deleteLabelMsg,
                    andContent,
                    orString,
                    andObject);
            }


            // If the dialog closes with cancelCommand or any other result, none of the branches
            // below match and nothing is sent.
            var clonedDeleteLabel = ViewModelSource.Create(() => new DeleteLabelsViewModel(deleteLabelMsg));
            var dialogResult = DeleteLabelsDialogService.ShowDialog(commands, Controls.DeleteLabels, clonedDeleteLabel);

            if (dialogResult == deleteLabel)
            {
                // The argument is JSON wrapped in single quotes so it reaches the script as a
                // string literal.
                SendBrowserCommand("deleteLabel",
                    "'{\"type\": \"label\"}'");
            }
            else if (dialogResult == deleteObject)
            {
                SendBrowserCommand("removeFloatObjects", "null");
            }
            else if (dialogResult == deleteContent)
            {
                SendBrowserCommand("deleteLabel",
                    "'{\"type\": \"content\"}'");
            }
            else if (dialogResult == deleteSeries)
            {
                // The series uid from DeleteCrossTableSeries.Value is placed in the JSON. This
                // branch differs from the next only in deleteFloatHolders being false.
                SendBrowserCommand("deleteSeries",
                "'{\"seriesUid\": \"" + EditorState.DeleteCrossTableSeries.Value + "\", \"deleteFloatHolders\": false}'");
            }
            else if (dialogResult == deleteSeriesAndTables)
            {
                SendBrowserCommand("deleteSeries",
                "'{\"seriesUid\": \"" + EditorState.DeleteCrossTableSeries.Value + "\", \"deleteFloatHolders\": true}'");
            }
            else if (dialogResult == deleteCellContent) // Tables
            {
                // When cross-table series are present, cell content is cleared through deleteLabel
                // with type content; otherwise removeFloatObjects is used with the content flag.
                if (this.EditorState.HasCrossSeries.IsEnabled)
                {
                    SendBrowserCommand("deleteLabel",
                        "'{\"type\": \"content\"}'");
                }
                else
                {
                    SendBrowserCommand("removeFloatObjects", "'{content: true}'");
                }
            }
            else if (dialogResult == deleteTable)
            {
                // Sends the same command as deleteObject.
                SendBrowserCommand("removeFloatObjects", "null");
            }
        }


        public void SettingsDialog()
        {
            // The settings view model is disposed when the using block ends. Only an OK button is
            // offered, so the result is discarded and the data is reloaded however the dialog
            // closed.
            using (var tempModel = ViewModelSource.Create<SettingsViewModel>())
            {
                var commands = new List<UICommand> { okCommand };

                _ = SettingsService.ShowDialog(commands, Controls.Settings, tempModel);

                 RefreshData();
            }
        }

        public void RefreshData()
        {
            // Clearing the NHibernate session evicts cached entities, so the queries below load
            // fresh instances from the database rather than returning those already held in the
            // session.
            Session.Clear();

            // Formats is refilled in place, while the other four collections are cleared and then
            // replaced by new instances below. RaisePropertiesChanged at the end lets bindings
            // pick up the replaced ones.
            Formats.Clear();
            MediaTypes.Clear();
            PrinterTypes.Clear();
            FavoriteFormats.Clear();
            FavoriteTemplates.Clear();

            Formats
                .AddRange(Session
                .Query<Format>()
                .OrderBy(f => f.Name)
                .ToList());

            MediaTypes = Session.Query<MediaType>().ToList();
            PrinterTypes = Session.Query<PrinterType>().ToList();

            // FavoriteFormatList.Instance is split by IsTemplate into two disjoint lists: plain
            // formats here and templates next.
            FavoriteFormats = new ObservableCollection<FavoriteFormat>(
                FavoriteFormatList.Instance.Where(f => !f.IsTemplate));

            FavoriteTemplates = new ObservableCollection<FavoriteFormat>(
                FavoriteFormatList.Instance.Where(f => f.IsTemplate));

            FormatsView.Refresh();
            PrinterTypesCollectionView.Refresh();
            this.RaisePropertiesChanged();
        }

        public void AlignWiremarkerMode()
        {
            // The C# document is synced with the state read back from the page before wireMarker
            // runs, so the command works on the current document.
            GetUpdatedDocumentState(documentFromJs =>
            {
                SyncDocumentWithJS(SelectedDocument, documentFromJs);
                SimpleExecuteBrowser("wireMarker");
            });
        }


        public void Refresh()
        {
            GetUpdatedDocumentState(documentFromJs =>
            {
                // The editor stays disabled while syncing, and for RefreshSleepInterval
                // afterwards, on the thread that runs this callback.
                DisableEditor();
                SyncDocumentWithJS(SelectedDocument, documentFromJs);
                Thread.Sleep(RefreshSleepInterval);
                EnableEditor();
            });
        }

        protected List<Label> GetSelectedLabels()
        {
            return null;
        }

        public void InsertLabelsDialog()
        {
            var model = ViewModelSource.Create<InsertLabelsViewModel>();
            var insert = new UICommand { Caption = Controls.Insert, IsCancel = false, IsDefault = true };
            var commands = new List<UICommand> { insert, cancelCommand };

            var result = InsertLabelsDialogService.ShowDialog(commands, Controls.InsertLabels, model);

            if (result == insert)
            {
                // Count is sent as a quoted string in the JSON, and direction is "after" when
                // model.After is true, otherwise "before".
                var count = model.Count;
                var direction = (model.After) ? "after" : "before";

                SendBrowserCommand("insertLabel",
                "'{\"count\": \"" + count + "\",\"direction\":\"" + direction + "\"}'");
            }
        }

        public void InsertTextbox()
        {
            // The textbox model is built from the document's unit, format and lock mode, and its
            // ManagedObject is drawn at once without showing a dialog.
            var model = ViewModelSource.Create(() => new TextboxItemViewModel(this.SelectedDocument.Format.Unit,
                this.SelectedDocument.Format, EditorState.ObjectLockMode.Value));

            DrawShape("TextboxItem", model.ManagedObject);
        }

        /// <summary>
        /// Draws a new object in the editor. Its JSON goes inside a single-quoted script string, so
        /// backslashes and then single quotes are escaped, as showInputItemDialog does.
        /// </summary>
        private void DrawShape<T>(string model, T item)
        {
            // Backslashes must be escaped before quotes. Example: a'b\ becomes a'b\\ and then
            // a\'b\\. In the reverse order the backslash added before the quote would be doubled,
            // giving a\\'b\\, and the quote would end the script string.
            var json = brilaRixSerializer.Serialize(item).Replace("\\", "\\\\").Replace("'", "\\'");

            // The model argument completes the JavaScript type path
            // ZENNETRA.esm.model.data.label.<model>.
            this.WebBrowser.ExecuteScriptAsync("ZENNETRA.esm.utils.Communicator.getLabelEditorView().executeCommandModelParams('drawShape',[{paramName:'shape', " +
                "model: 'ZENNETRA.esm.model.data.label." + model + "', json: '" + json + "'}]);");
        }

        public void CircleDialog()
        {
            // We can't use model.ManagedObject here because CircleTextboxItem exists only on HTML/JS side
            var fileData = File.ReadAllText("./BasicShapesDefaults.json");
            // The relative path is resolved against the process's current directory.
            // JToken.ToString gives indented output, so line breaks, tabs and double spaces are
            // stripped to keep the JSON on one line inside the script string. Each of the four
            // placeholders gets a fresh Guid, so every circle drawn has new ids.
            var jsonObj = JObject.Parse(fileData);

            //  We'll replace the runtime ids as well before passing it to the browser
            string json = jsonObj["CircleTextboxItem"].ToString()
                .Replace("\r\n", "")
                .Replace("\t", "")
                .Replace("  ", "")
                .Replace("[RUNTIME_ID_1]", Guid.NewGuid().ToString())
                .Replace("[RUNTIME_ID_2]", Guid.NewGuid().ToString())
                .Replace("[RUNTIME_ID_3]", Guid.NewGuid().ToString())
                .Replace("[RUNTIME_ID_4]", Guid.NewGuid().ToString());

            // This is the same drawShape command DrawShape sends, with the model fixed to
            // CircleTextboxItem.
            this.WebBrowser.ExecuteScriptAsync("ZENNETRA.esm.utils.Communicator.getLabelEditorView().executeCommandModelParams('drawShape',[{paramName:'shape', " +
                "model: 'ZENNETRA.esm.model.data.label.CircleTextboxItem', json: '" + json + "'}]);");
        }

        public void InputItemDialog()
        {
            // showInputItemDialog is handed to GetDefaultStyles rather than called directly.
            GetDefaultStyles(showInputItemDialog);
        }

        public void DateItemDialog()
        {
            var viewModel = ViewModelSource.Create(() => new DateItemViewModel(this.SelectedDocument.Format.Unit, this.SelectedDocument.Format, EditorState.ObjectLockMode.Value, EditorState));
            // Execute does nothing, and CanExecute is true only while the view model has no
            // errors. The PropertyChanged handler below calls RaiseCanExecuteChanged, so Save is
            // enabled or disabled as validation changes.
            var save = new DelegateCommand<CancelEventArgs>(x => { }, x => !viewModel.HasErrors, false);
            viewModel.PropertyChanged += (o, e) => save.RaiseCanExecuteChanged();
            var saveCommand = new UICommand { Caption = Resources.Localization.Controls.Resources.Save, IsCancel = false, IsDefault = true, Command = save };
            var commands = new List<UICommand> { saveCommand, cancelCommand };

            var result = DateItemDialogService.ShowDialog(commands, Resources.Localization.Controls.Resources.DateItem, viewModel);

            // Only Save draws the date item. Cancel, or closing the dialog, adds nothing.
            if (result == saveCommand)
            {
                DrawShape("DateItem", viewModel.ManagedObject);
            }
        }

        public void ComponentInitCompleted()
        {
            // If this runs on the UI thread, Invoke fills InProjectDocuments right away, while the
            // BeginInvoke work is queued and runs after this method returns.
            var dispatcher = Application.Current.Dispatcher;

            // Saving document to be used to create the webbrowser DOM
            var holder = (ObjectHolder<Project>)Parameter;
            // Parameter must be an ObjectHolder<Project>, or the cast throws. Target is cleared
            // once read, so the holder no longer references the project.
            var project = holder.Target;
            holder.Target = null;

            // Normalize templates in project
            NormalizeTemplatesInProject(project);

            // Templates are normalized before the project is stored and its first document
            // selected.
            Project = project;
            log.DebugFormat($"Method: '{System.Reflection.MethodInfo.GetCurrentMethod()}'. Line: ~{new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileLineNumber()}. " + "Project != null : " + (Project != null));
            log.DebugFormat($"Method: '{System.Reflection.MethodInfo.GetCurrentMethod()}'. Line: ~{new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileLineNumber()}. " + "Project.Documents != null : " + (Project.Documents != null));
            log.DebugFormat($"Method: '{System.Reflection.MethodInfo.GetCurrentMethod()}'. Line: ~{new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileLineNumber()}. " + "Project.Documents.Count : " + Project.Documents.Count);
            // First() throws if the project has no documents, so at least one is required.
            SelectedDocument = Project.Documents.First();
            DocumentPrinterType = SelectedDocument.Format.PrinterType.Name;

            // Fill in document lists
            log.DebugFormat($"Method: '{System.Reflection.MethodInfo.GetCurrentMethod()}'. Line: ~{new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileLineNumber()}. " + "InProjectDocuments != null : " + (InProjectDocuments != null));

            dispatcher.Invoke(() =>
            {
                InProjectDocuments.AddRange(Project.Documents);
            }
            );

            // A null or empty Password means unlocked; any other value locks the project.
            var isLocked = !string.IsNullOrEmpty(Project.Password);
            ProjectProtectionState = new ProtectionState { IsLocked = isLocked };


            // All those events must be together
            dispatcher.BeginInvoke(new Action(() =>
            {
                // Rotation, the missing-font check and the printer list refresh are queued
                // together as one dispatcher operation.
                RotateView(SelectedDocument.Format.RotationAngle);
                CheckForMissingFonts(Project, MessageBoxService);
                PrinterTypesCollectionView.Refresh();
            }));

            // With -test <output>, the project read back from the page is written out and the program ends.
            HandleIntegrationalTest();
        }

        public void InitBrowser()
		{
            // Logs the missing browser and then throws, so no JS objects are registered without a
            // browser.
            if (WebBrowser == null)
            {
                string s =  "WebBrowser is null";
                log.DebugFormat($"Method: '{System.Reflection.MethodInfo.GetCurrentMethod()}'. Line: ~{new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileLineNumber()}. "+ s);
                throw new Exception("WebBrowser is not initialized.");
            }

            // Registering objects do be accessed through javascript
            WebBrowser.RegisterJsObject("netapp", EditorState);

            // The objects are registered before Address is set below, so they are in place when
            // the page loads. editorUtils gets its back-reference to this view model just after
            // registration.
            var editorUtils = new EditorUtils();
            WebBrowser.RegisterJsObject("netUtils", editorUtils);
            editorUtils.labelEditorViewModel = this;

            // Initializing browser webpage
            var webBrowserAddress = "file:///" + Path.Combine(AppManager.Instance.BaseDir, "Resources/LabelEditor/offline.html");
            ((ChromiumWebBrowser)WebBrowser).Address = webBrowserAddress;
        }

        public static string GetWebBrowserAddress()
        {            
            // Builds the same address that InitBrowser assigns to the browser.
            return "file:///" + Path.Combine(AppManager.Instance.BaseDir, "Resources/LabelEditor/offline.html");
        }

        /// <summary>
        /// If cell or grid is selected, we find their label templates and convert to not a table but a normal
        /// character label, otherwise editor will show incorrectly
        /// </summary>
        /// <param name="project">Project to normalize</param>
        private void NormalizeTemplatesInProject(Project project)
        {
            // A null project is ignored.
            if (project == null)
            {
                return;
            }

            foreach (var documentInProject in project.Documents)
            {
                // For each template format, the stored TemplateDocument is deserialized and its
                // first label serialized into TemplateLabel. This needs Labels to hold at least
                // one entry.
                if (documentInProject.Format.Template)
                {
                    var document = brilaRixSerializer.Deserialize<Document>(documentInProject.Format.TemplateDocument);
                    documentInProject.Format.TemplateLabel = brilaRixSerializer.Serialize(document.Labels[0]);
                }
            }
        }

        #region ISupportParameter Members

        /// <summary>
        /// ComponentInitCompleted reads this once and clears the holder's Target.
        /// </summary>
        public object Parameter { get; set; }

        #endregion

        #region ISupportNavigation

            public void OnNavigatedTo()
            {
            }

            public void OnNavigatedFrom()
            {
            }

        #endregion

        public bool IsFlagStateOn()
        {
            // True when any one of the eight flag states is on.
            if ((EditorState.Flag_HOR_B_M.Value ||
            EditorState.Flag_HOR_B_NM.Value ||
            EditorState.Flag_HOR_U_M.Value ||
            EditorState.Flag_HOR_U_NM.Value ||
            EditorState.Flag_VER_L_M.Value ||
            EditorState.Flag_VER_L_NM.Value ||
            EditorState.Flag_VER_R_M.Value ||
            EditorState.Flag_VER_R_NM.Value))
            {
                return true;
            }
            return false;
        }

        public Flag GetFlagState()
        {

            Flag myFlag;
            // Checks run in a fixed order, so when several flags are on the first in this chain
            // wins. When none is on, the final else still returns VER_R_NM, so callers check
            // IsFlagStateOn first, as SetFlag does.
            if (EditorState.Flag_HOR_B_M.Value)
            {
                myFlag = Flag.HOR_B_M;
            }
            else if (EditorState.Flag_HOR_B_NM.Value)
            {
                myFlag = Flag.HOR_B_NM;
            }
            else if (EditorState.Flag_HOR_U_M.Value)
            {
                myFlag = Flag.HOR_U_M;
            }
            else if (EditorState.Flag_HOR_U_NM.Value)
            {
                myFlag = Flag.HOR_U_NM;
            }
            else if (EditorState.Flag_VER_L_M.Value)
            {
                myFlag = Flag.VER_L_M;
            }
            else if (EditorState.Flag_VER_L_NM.Value)
            {
                myFlag = Flag.VER_L_NM;
            }
            else if (EditorState.Flag_VER_R_M.Value)
            {
                myFlag = Flag.VER_R_M;
            }
            else
            {
                myFlag = Flag.VER_R_NM;
            }
            return myFlag;
        }

        public void SetFlag(string parameter)
        {
            // When a flag is on, the document, its format decoration and any current decoration
            // get the same Flag. The browser receives the parameter string, not the value from
            // GetFlagState.
            if (IsFlagStateOn())
            {
                SelectedDocument.Flag = GetFlagState();

                SelectedDocument.Format.Decoration.Flag = SelectedDocument.Flag;

                if (SelectedDocument.CurrentDecoration != null)
                {
                    SelectedDocument.CurrentDecoration.Flag = SelectedDocument.Flag;
                }

                SendBrowserCommand("flag",
                    "'{\"flag\": \"" + parameter + "\"}'");

                EditModes.Add(Controls.FlagMarker);
                this.RaisePropertyChanged(x => EditModes);
            }
            else
            {
                // With no flag on, all three places are cleared, a null flag is sent and the
                // FlagMarker mode is removed.
                SelectedDocument.Flag = null;

                    SelectedDocument.Format.Decoration.Flag = null;

                    if (SelectedDocument.CurrentDecoration != null)
                    {
                        SelectedDocument.CurrentDecoration.Flag = null;
                    }

                    SendBrowserCommand("flag", "'{\"flag\": null}'");
                EditModes.Remove(Controls.FlagMarker);
                this.RaisePropertyChanged(x => EditModes);
            }
        }



        public void FontFamilyChanged(RoutedEventArgs args)
        {
            // OriginalSource must be a BarEditItem, or the cast throws. Marking the event handled
            // keeps it from being processed again.
            var barEditItem = (DevExpress.Xpf.Bars.BarEditItem)args.OriginalSource;
            args.Handled = true;

            var value = (string)barEditItem.EditValue;
            FontFamilyChanged(value);

            AvailableFonts.Clear();
            // The two embosser families switch the list to _embosserFonts; any other value, null
            // included, uses _regularFonts.
            if (value == "Embosser PES 400" || value == "Embosser MS")
            {
                AvailableFonts.AddRange(
                                        _embosserFonts.Select(x => x));
            }
            else
            {
                AvailableFonts.AddRange(
                    _regularFonts.Select(x => x));
            }
            // Font size is disabled for "Embosser MS" and for a null family, and enabled
            // otherwise.
            EditorState.FontSize.IsEnabled = value != null && !value.Equals("Embosser MS");
            this.RaisePropertyChanged(x => x.EditorState.FontSize.IsEnabled);
        }

        private void FontFamilyChanged(String value)
        {
            // The browser is told only when a family is given and it differs from the editor state,
            // so no command is sent when the value has not changed (the family the editor reports
            // comes back here too, as does the size in FontSizeValueChanged).
            if (value != null && value != EditorState.FontFamily.Value)
            {
                SendBrowserCommand("fontFamily",
                    "'{\"fontFamily\": \"" + value + "\"}'", true, true);
            }
        }

        public void PrinterTypeChangedCommand(RoutedEventArgs args)
        {
        }

        public void FontSizeValueChanged(RoutedEventArgs args)
        {
            var barEditItem = (DevExpress.Xpf.Bars.BarEditItem)args.OriginalSource;
            args.Handled = true; //Fixing change font size twice

            // A null EditValue leaves fontSize null. Lifted comparisons with null are false, so
            // the range check passes and FontSizeValueChanged(null) is called. Text that cannot be
            // parsed falls back to EditorState.FontSize.Value.
            float? fontSize = null;
            if (barEditItem.EditValue != null)
            {
                try
                {
                    fontSize = (float)GetFloat(barEditItem.EditValue.ToString(), 1.0f);
                }
                catch (Exception)
                {
                    fontSize = EditorState.FontSize.Value;
                }
            }

            // The valid range is 1 to 1638 inclusive. Example: 0.5 shows the message, resets the
            // box to 1 and sends nothing; 2000 resets it to 1638.
            if (fontSize < 1.0 || fontSize > 1638)
            {
                DevExpress.Mvvm.MessageBoxServicePlatformExtensions.Show(MessageBoxService, Messages.WrongFontSize);

                if (fontSize < 1.0)
                {
                    barEditItem.EditValue = 1;
                }
                else if (fontSize > 1638)
                {
                    barEditItem.EditValue = 1638;
                }
                return;
            }

            FontSizeValueChanged(fontSize);
        }


        public static double GetFloat(String value, float defaultValue)
        {
            float fontSz;
            // Parsing is tried with the current culture, then en-US, then the invariant culture.
            // Example: under a culture with a comma decimal separator, "10.5" fails first because
            // NumberStyles.Float allows no group separators, and then en-US reads it as 10.5.
            if (!float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out fontSz))
            {
                if (!float.TryParse(value, NumberStyles.Float, CultureInfo.GetCultureInfo("en-US"), out fontSz))
                {
                    if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out fontSz))
                    {
                        // This exception is caught in FontSizeValueChanged, which then keeps the
                        // current editor font size.
                        throw new Exception("Invalid float font size");
                    }
                }
            }
            return fontSz;
        }

        public void ColorChanged(Color newColor)
        {
            // A WPF Color prints as #AARRGGBB, so #FF112233 becomes 112233 after removing three
            // characters.
            string result = newColor.ToString();
            result = result.Substring(3); // Removing '#' and the alpha channel as we don't need it.

            this.SendBrowserCommand("color", "'{\"color\": \"" + result + "\"}'", true);
        }

        public void BackgroundColorChanged(Color newColor)
        {
            // A fully transparent color sends "0" instead of a hex value, whatever its RGB parts
            // are.
            if (newColor.A == 0)
            {
                this.SendBrowserCommand("backgroundColor",
                    "'{\"backgroundColor\": \"" + 0 + "\"}'", true);
                return;
            }

            string result = newColor.ToString();
            result = result.Substring(3); // Removing '#' and the alpha channel as we don't need it.
            this.SendBrowserCommand("backgroundColor",
                "'{\"backgroundColor\": \"" + result + "\"}'", true);
        }

        public void SimpleExecuteBrowser(string commandParameter)
        {
            // The script receives the literal null as its argument.
            SendBrowserCommand(commandParameter, "null", true);
        }

        public void WordWrap(string commandParameter)
        {
            SendBrowserCommand("wordWrap",
                    "'{\"wordWrap\": \"" + commandParameter + "\"}'", true);
        }

        public void ObjectAlign(string commandParameter)
        {
            SendBrowserCommand("objectAlign",
                    "'{\"alignType\": \"" + commandParameter + "\"}'", true);
        }

        public void ObjectOrdering(string commandParameter)
        {
            SendBrowserCommand("objectOrdering",
                    "'{\"orderingType\": \"" + commandParameter + "\"}'", true);
        }

        public void Rotate(string commandParameter)
        {
            SendBrowserCommand("rotateDoc",
                    "'{\"rotate\": \"" + commandParameter + "\"}'", true);
        }

        public void ChangeDirection(int commandParameter)
        {
            // The direction is written as a bare number in the JSON, unlike the quoted string
            // values of the other commands.
            SendBrowserCommand("direction",
                "'{\"direction\": " + commandParameter + "}'", true);
        }
    }

}
