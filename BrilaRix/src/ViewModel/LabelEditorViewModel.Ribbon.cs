/*
 * Ribbon command handlers for the label editor. Most of them turn a button's parameter into a
 * small JSON text and pass it to a JavaScript communicator running in the embedded Chromium
 * browser. The rest open modal dialogs through dialog services and act on whichever UICommand
 * closed the dialog. Browser commands go through SendBrowserCommand, which runs processParamSwitch
 * so that size commands get their decimal commas turned into points before the script is built.
 * Lock and barcode-resize changes are serialized to JSON and escaped for a single-quoted
 * JavaScript literal. Format updates compare a remote formats version with the local database
 * version, either on a background thread or interactively.
 */
using CefSharp;
using CefSharp.Wpf;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Ribbon;
using BrilaRix.Model;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.LabelNs;
using BrilaRix.Properties;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Security;
using BrilaRix.Runtime.Serialization;
using log4net;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Localization = BrilaRix.Resources.Localization;
using BrilaRix.View;

namespace BrilaRix.ViewModel
{
    public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter
    {
        private static readonly ILog log = LogManager.GetLogger("LabelEditorViewModel");

        public static readonly int DocChunkSize = 100000000;

        /// <summary>
        /// Opened once when the type is initialized and shared by every instance; New looks formats
        /// up through this session.
        /// </summary>
        private static readonly ISession Session = CommonUtils.DbSessionProvider.Instance.OpenSession();

        private static readonly object _syncLock = new object();

        #region UnlockTemplateDocument
        /// <summary>
        /// The Unlock command does nothing when executed, but its CanExecute compares the prompt's
        /// ProjectPassword with EnteredPassword, so the button is enabled only while the typed
        /// password matches the format's template password.
        /// </summary>
        public void UnlockTemplateDocument()
        {
            PasswordPromptViewModel passwordPromptViewModel = ViewModelSource.Create(() => new PasswordPromptViewModel(SelectedDocument.Format.TemplatePassword));
            UICommand unlockCommand = new UICommand()
            {
                Caption = Localization.Controls.Resources.Unlock,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>((x) =>
                { },
               (x) => passwordPromptViewModel.ProjectPassword.Equals(passwordPromptViewModel.EnteredPassword))
            };
            List<UICommand> commands = new List<UICommand>() { unlockCommand, cancelCommand };

            string title = Localization.Controls.Resources.UnlockTemplate;
            UICommand cmd = PasswordPromptDialogService.ShowDialog(commands, title, passwordPromptViewModel);
            // Commands are compared by reference to find which one closed the dialog; any other
            // result, including cancelCommand, leaves the document locked.
            if (cmd == unlockCommand)
            {
                SelectedDocument.Locked = false;
            }
        }
        #endregion

        public void ChangeLanguage(string key)
        {
            PerformLanguageChanging(key);
            // Raised after the change so that bindings read the new CurrentLanguage.
            this.RaisePropertyChanged(x => x.CurrentLanguage);
        }

        /// <summary>
        /// The template lock is checked first: if the document is locked, the lock dialog opens
        /// only after a successful template unlock, and project protection is not checked at all.
        /// Otherwise the user is asked to unlock a protected project before the dialog opens.
        /// </summary>
        public void LockUnlock()
        {
            if (SelectedDocument.Locked)
            {
                UnlockTemplateDocument();
                if (!SelectedDocument.Locked)
                {
                    LockUnlockAction();
                }
                return;
            }
            if (ProjectProtectionState.IsLocked)
            {
                UnlockProject();
            }

            // Checked again after UnlockProject, so the lock dialog opens only when protection is
            // off at this point.
            if (!ProjectProtectionState.IsLocked)
            {
                LockUnlockAction();
            }
        }

        private void LockUnlockAction()
        {
            // The dialog edits the result of Clone instead of EditorState's value; on OK, the
            // edited item is sent to the browser rather than written back here.
            LockItem lockItem = EditorState.LockUnlock.Value.Clone();
            LockViewModel lockVM = ViewModelSource.Create(() => new LockViewModel(lockItem));
            UICommand okCommand = new UICommand()
            {
                Caption = Localization.Controls.Resources.OK,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>((x) =>
                { })
            };
            List<UICommand> commands = new List<UICommand>() { okCommand, cancelCommand };

            string title = Localization.Controls.Resources.LockOrUnlock;
            UICommand cmd = LockDialogService.ShowDialog(commands, title, lockVM);
            if (cmd == okCommand)
            {
                // The JSON is embedded inside a single-quoted JavaScript string literal, so
                // backslashes and then single quotes are escaped.
                string lockItemJson = brilaRixSerializer.Serialize(lockVM.LockItem).Replace("\\", "\\\\").Replace("'", "\\'");
                string js = $@"ZENNETRA.esm.utils.Communicator.lockUnlock('{lockItemJson}');";
                // Runs without waiting for a result; the browser applies the lock settings on its
                // side.
                WebBrowser.ExecuteScriptAsync(js);
            }
        }

        #region Related Properties

        /// <summary>
        /// The parameter is placed verbatim inside a JSON text wrapped in single quotes, so "left"
        /// becomes '{"textAlign": "left"}' and the script receives it as a string argument.
        /// </summary>
        public void TextAlign(string commandParameter)
        {
            SendBrowserCommand("textAlign", "'{\"textAlign\": \"" + commandParameter + "\"}'");
        }

        public void VerticalAlign(string commandParameter)
        {
            SendBrowserCommand("verticalAlign", "'{\"verticalAlign\": \"" + commandParameter + "\"}'");
        }
        #endregion

        #region Table Area

        /// <summary>
        /// The command parameter becomes the "before" value, e.g. "true" gives '{"before":
        /// "true"}'.
        /// </summary>
        public void InsertRow(string commandParameter)
        {
            SendBrowserCommand("insertRow", "'{\"before\": \"" + commandParameter + "\"}'");
        }

        public void DeleteRows()
        {
            SimpleExecuteBrowser("deleteRows");
        }

        /// <summary>
        /// Does nothing while EditorState.ProcessingStates is set or the control is disabled.
        /// Otherwise it copies UI_Value into Value, sends that value, and then recentres the
        /// selection with ObjectAlign.
        /// </summary>
        public void SetRowHeight(EventArgs args)
        {
            if (!EditorState.ProcessingStates && EditorState.SetRowHeight.IsEnabled)
            {
                EditorState.SetRowHeight.Value = EditorState.SetRowHeight.UI_Value;
                // Value.ToString may produce a decimal comma under some cultures;
                // processParamSwitch turns it into a point for this command.
                SendBrowserCommand("setRowHeight", "'{\"value\": \"" + EditorState.SetRowHeight.Value.ToString() + "\"}'");
                ObjectAlign("center-to-center");
            }
        }
        #endregion

        #region Label Area

        /// <summary>
        /// The conversion here can run twice without harm: once the comma is a point, the pass
        /// inside SendBrowserCommand finds nothing to change. The value is also stored on the
        /// format's label dimensions.
        /// </summary>
        public void SetLabelHeight()
        {
            String localized = commaToDecimalPoint(EditorState.LabelHeight.Value.ToString());
            SendBrowserCommand("setLabelHeight", "'{\"value\": \"" + localized + "\"}'");
            SelectedDocument.Format.Dimensions.Label.Height = EditorState.LabelHeight.Value;
        }

        public void SetDinamicHeight()
        {
            SendBrowserCommand("dynamicHeight", "'{\"value\": \"" + EditorState.LabelHeight.Value.ToString() + "\"}'");
            // The format's DynamicHeight is taken from EditorState.DynamicHeight, not from the
            // value sent to the browser.
            SelectedDocument.Format.DynamicHeight = EditorState.DynamicHeight.Value;
        }

        /// <summary>
        /// Follows the same guard, copy, send and recentre steps as SetRowHeight.
        /// </summary>
        public void SetColumnWidth(EventArgs args)
        {
            if (!EditorState.ProcessingStates && EditorState.SetColumnWidth.IsEnabled)
            {
                EditorState.SetColumnWidth.Value = EditorState.SetColumnWidth.UI_Value;
                SendBrowserCommand("setColumnWidth", "'{\"value\": \"" + EditorState.SetColumnWidth.Value.ToString() + "\"}'");
                ObjectAlign("center-to-center");
            }
        }
        #endregion

        #region  Column
        public void InsertColumn(String commandParameter)
        {
            SendBrowserCommand("insertColumn", "'{\"before\": \"" + commandParameter + "\"}'");
        }

        public void DeleteColumns()
        {
            SimpleExecuteBrowser("deleteColumns");
        }

        #endregion

        public void MergeCells(String commandParameter)
        {
            SimpleExecuteBrowser("mergeCells");
        }

        #region Split Cells

        public void SplitCells(String commandParameter)
        {
            SimpleExecuteBrowser("splitCells");
        }
        #endregion

        #region AutoFitObject

        public void AutoFitObject(String commandParameter)
        {
            SimpleExecuteBrowser("autoFitObject");
        }
        #endregion

        #region new methods

        /// <summary>
        /// Only the ASCII digits 0 to 9 count; other Unicode digits return false, unlike
        /// char.IsDigit.
        /// </summary>
        public bool characterIsNumber(Char examineCharacter)
        {
            switch (examineCharacter)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// A comma becomes a point only if some digit came before it anywhere in the string, and
        /// the flag is never reset. "1,5" gives "1.5": '1' sets the flag, ',' turns into '.', and
        /// '5' is copied. ",5" stays ",5", and "1,234,5" becomes "1.234.5". An empty string returns
        /// "", and a null argument throws when Length is read.
        /// </summary>
        public string commaToDecimalPoint(String valueString)
        {
            Boolean wasNumberCharacter = false;
            Char tempChar = ' ';
            String newString = "";
            for (int i = 0; i < valueString.Length; i++)
            {
                tempChar = valueString[i];
                if (characterIsNumber(tempChar))
                {
                    wasNumberCharacter = true;
                }
                else
                {
                    if (wasNumberCharacter && tempChar == ',')
                        tempChar = '.';
                }
                newString += tempChar.ToString();
            }
            return newString;
        }

        /// <summary>
        /// The conversion runs over the whole JSON parameter, not only the number. For '{"value":
        /// "2,5"}' the wrapper has no digits, so the first digit is '2' and the result is
        /// '{"value": "2.5"}'. Any later comma after a digit would also change.
        /// </summary>
        public String processParamSwitch(String command, String parameter)
        {
            String processedParam;
            switch (command)
            {
                //processing to consistent format

                case "setLabelHeight":
                case "setRowHeight":
                case "setColumnWidth":
                case "dynamicHeight":

                    processedParam = commaToDecimalPoint(parameter);

                    break;

                //all unhandled params will be just passed by
                default:
                    processedParam = parameter;
                    break;
            }

            return processedParam;
        }

        /// <summary>
        /// Commands are dropped silently until the browser is initialized. The parameter is
        /// inserted raw into the call, so it must already be a JavaScript expression; the default
        /// "null" becomes the JavaScript null literal.
        /// </summary>
        private void SendBrowserCommand(String command, String parameter = "null", bool async = true, bool focusEditorAfterCommand = false)
        {
            if (!WebBrowser.IsBrowserInitialized)
            {
                return;
            }

            string processedParameter = processParamSwitch(command, parameter);
            string js = $@"ZENNETRA.esm.utils.Communicator.executeCommand('{command}', {processedParameter});";

            var t = WebBrowser.EvaluateScriptAsync(js);

            if (!async || focusEditorAfterCommand)
            {
                // Blocks the calling thread until the script finishes, both for synchronous calls
                // and before focus is restored.
                t.Wait();
            }

            if (focusEditorAfterCommand)
            {
                // The 300 ms pause runs on its own thread and the focus call is marshalled back to
                // the dispatcher, so the UI thread is not blocked while waiting.
                Thread thread = new Thread(() =>
                {
                    Thread.Sleep(300);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        WebBrowser.Focus();
                    }));
                });

                thread.Start();
            }
        }

        #endregion

        public void Regroup()
        {
            // The dialog starts from the current group size held in EditorState.
            ModifyGroupViewModel groupChangedVM = ViewModelSource.Create(() => new ModifyGroupViewModel() { GroupSize = EditorState.GroupChange.Value });
            List<UICommand> commands = new List<UICommand>() { okCommand, cancelCommand };

            string title = Localization.Controls.Resources.ChangeGroup;
            UICommand cmd = ModifyGroupDialogService.ShowDialog(commands, title, groupChangedVM);

            if (cmd != okCommand)
            {
                return;
            }

            // newSize is sent as a JSON number without quotes, e.g. 4 gives '{"newSize": 4}'.
            SendBrowserCommand("groupChange", "'{\"newSize\": " + groupChangedVM.GroupSize.ToString() + "}'");
        }

        #region MVVM Methods

        #region EnableCollectionSynchronization

        // Due to test purposes, as the UI doesn't work in the automatic testing environment.
        // This is because all ViewModel, Database, Filters, Binding, etc. can work independently,
        // but as soon as you bind a UI collection to a ViewModel property without UI, then the 
        // Binding process wants to set the ViewModel's collection access as it's binding source with a threading lock to ensure thread safety.
        // To be allow this to work properly you have to implement the enable sharing code since WPF itself doesn't bother to do that.
        public static void EnableCollectionSynchronization(IEnumerable collection, object lockObject)
        {
            // The overload is looked up by reflection; if it is not found, the call is skipped
            // silently. Invoke gets a null target because the method is static.
            MethodInfo methodInfo = typeof(BindingOperations).GetMethod("EnableCollectionSynchronization", new Type[] { typeof(IEnumerable), typeof(object) });
            if (methodInfo != null)
            {
                methodInfo.Invoke(null, new object[] { collection, lockObject });
            }
        }

        #endregion

        #region UpdateFormats
        public void ClickUpdateFormats()
        {
            UpdateFormatDialog();
        }

        private void _automaticUpdateFormats()
        {
            // Runs on a background thread so the version check does not hold up the caller, and
            // IsBackground lets the process exit without waiting for it.
            new Thread(() =>
            {
                if (Settings.Default.AutomaticallyFormatUpdate)
                {
                    var result = UpdateFormatsManager.Instance.GetFormatsVersion();
                    FormatsVersionErrorText = result.ErrorText;
                    // New formats count as available only when there is no error text and the
                    // remote version in Value[0] is greater than the local database version.
                    // FormatsVersion changes only in that case.
                    IsNewFormatsAvailable = String.IsNullOrEmpty(result.ErrorText) && (long)result.Value[0] > CommonUtils.DataBaseMigrationUtils.Insance().GetDbVersion().Version;
                    if (IsNewFormatsAvailable)
                    {
                        FormatsVersion = (long)result.Value[0];
                    }
                }
            })
            { IsBackground = true }.Start();

        }

        /// <summary>
        /// Interactive form of the background check. An error is shown and the method stops. A
        /// newer remote version asks for confirmation, with the local version, Value[0] and
        /// Value[1] in the message. Otherwise the user is told the formats are current.
        /// </summary>
        public void UpdateFormatDialog()
        {
            var result = UpdateFormatsManager.Instance.GetFormatsVersion();

            long actualLocaleVersion = CommonUtils.DataBaseMigrationUtils.Insance().GetDbVersion().Version;

            if (!string.IsNullOrEmpty(result.ErrorText))
            {
                MessageBoxService.Show(result.ErrorText, Localization.Controls.Resources.ERROR, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if ((long)result.Value[0] > actualLocaleVersion)
            {
                MessageBoxResult mr = MessageBoxService.Show(String.Format(Localization.Messages.Resources.DownloadUpdateFormats, actualLocaleVersion, result.Value[0], result.Value[1]), Localization.Controls.Resources.Update, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (mr == MessageBoxResult.Yes)
                {
                    // Version, error text and flag are updated and data is refreshed only if
                    // UpdateFormats reports success.
                    if (UpdateFormatsManager.Instance.UpdateFormats(this, Convert.ToInt64(result.Value[0])).Value)
                    {
                        FormatsVersion = Convert.ToInt64(result.Value[0]);
                        FormatsVersionErrorText = "";
                        IsNewFormatsAvailable = false;
                        RefreshData();
                    }
                }
                return;
            }
            MessageBoxService.Show(Localization.Messages.Resources.VersionFormatsNewest, Localization.Controls.Resources.Update, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        #endregion

        public void Navigation(String command)
        {
            SimpleExecuteBrowser(command);
        }

        public void New()
        {
            
            AddDocumentViewModel addDocumentViewModel = ViewModelSource.Create<AddDocumentViewModel>();

            UICommand okCommand = new UICommand()
            {
                Caption = Localization.Controls.Resources.OK,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x => { },
                x => addDocumentViewModel.Format != null)
            };

            List<UICommand> commands = new List<UICommand>() { okCommand, cancelCommand };
            string title = Localization.Controls.Resources.CreateProject;
            UICommand result = AddDocumentDialogService.ShowDialog(commands, title, addDocumentViewModel);
            // A double-click also creates the project even if the dialog did not return okCommand.
            if (result == okCommand || addDocumentViewModel.DoubleClicked)
            {
                
                string name = addDocumentViewModel.Format.Name;
                string printerName = addDocumentViewModel.Format.PrinterType.Name;
                // The format is fetched again through the shared session by name and printer type
                // name, with PrinterType loaded eagerly. First throws if nothing matches.
                Format newDoc = Session.Query<Format>().Include("PrinterType").First(f => f.Name.Equals(name) && f.PrinterType.Name.Equals(printerName));
                CreateProject(newDoc);
            }
            
        }

        public void AlignmentSelection(BarButtonGroup buttonGroup)
        {
            int index = buttonGroup.SectorIndex;
            Console.Write("");
        }

        /// <summary>
        /// Asks first whether to exit. When there are unsaved changes, Save calls SaveProject and
        /// then shuts down, Cancel returns, and any other choice shuts down without saving.
        /// </summary>
        public void Exit()
        {
            if (MessageBoxService.Show(Localization.Messages.Resources.ExitFromApplication, Localization.Controls.Resources.Exit, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                if (EditorState.IsDirty)
                {
                    string msg = Localization.Messages.Resources.DiscardUnsavedChanges;
                    List<UICommand> commands = new List<UICommand>() { saveCommand, donotSaveCommand, cancelCommand };
                    UICommand result = CustomMessageBoxView.ShowDialog(commands, "", ViewModelSource.Create(() => new CustomMessageBoxViewModel(msg)));

                    if (result == saveCommand)
                    {
                        SaveProject(false, ProjectSavedBeforeClose);
                    }
                    else if (result == cancelCommand)
                    {
                        return;
                    }
                }
                Application.Current.Shutdown();
            }
        }

        public void UserGuide()
        {
            // Toggles the window: if it is already visible, it is closed; otherwise a new topmost
            // tool window is built each time.
            if (userGuideWindow != null && userGuideWindow.IsVisible)
            {
                userGuideWindow.Close();
                return;
            }

            UserGuideViewModel userGuideVM = ViewModelSource.Create<UserGuideViewModel>();
            UserGuideView userGuideView = new UserGuideView()
            {
                DataContext = userGuideVM
            };

            userGuideWindow = new DXWindow()
            {
                Title = Localization.Controls.Resources.UserGuide,
                ShowIcon = false,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.CanResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                AllowSystemMenu = false,
                Topmost = true,
                Width = 600,
                Height = 600,
                Content = userGuideView
            };
            userGuideWindow.Show();
        }

        public void SetUnit(string commandParameter)
        {
            // Only the exact, case-sensitive text "INCHES" selects inches; any other parameter
            // gives millimetres.
            SelectedDocument.Format.UIUnit = commandParameter.Equals("INCHES") ? Unit.Inches : Unit.Millimeters;
            this.RaisePropertyChanged(x => SelectedDocument);

            SendBrowserCommand("uiUnits", "'{\"units\": \"" + commandParameter + "\"}'");

            // The chosen unit is also saved to user settings.
            Settings.Default.MeasurementUnits = SelectedDocument.Format.UIUnit.Value;
            Settings.Default.Save();
        }

        public void About()
        {
            List<UICommand> commands = new List<UICommand>() { okCommand };

            string title = string.Format(Localization.Controls.Resources.AboutTitle, Localization.Controls.Resources.AppName);
            AboutViewModel aboutViewModel = ViewModelSource.Create<AboutViewModel>();
            AboutDialogService.ShowDialog(commands, title, aboutViewModel);
        }

        public void SwapText(String vertical)
        {
            // vertical goes in without quotes, so it must be a JavaScript literal: "true" gives
            // '{"vertical": true}'.
            SendBrowserCommand("textSwap", "'{\"vertical\": " + vertical + "}'");
        }

        public void SwapNewLabel(String vertical)
        {
            // The continuation runs on CurrentScheduler, so the possible message box in
            // PerformSwapNewLabel is shown there.
            WebBrowser.EvaluateScriptAsync("ZENNETRA.esm.utils.Communicator.getLabelEditorView().getLabelEditor().hasSeriesInSelectedLabels();")
                .ContinueWith(t => PerformSwapNewLabel(t, vertical), CurrentScheduler);
        }

        private void PerformSwapNewLabel(Task<JavascriptResponse> jsResponse, String vertical)
        {
            var hasSeries = false;
            // A faulted script or a null result counts as "no series", so the swap goes ahead
            // without asking. bool.Parse accepts "True" or "true" and throws on any other text.
            if (!jsResponse.IsFaulted && jsResponse.Result.Result != null)
            {   
                hasSeries = bool.Parse(jsResponse.Result.Result.ToString());
            }

            if (hasSeries)
            {
                if(MessageBoxService.Show(Localization.Messages.Resources.SplitSeries, Localization.Controls.Resources.SplitSeries, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    SendBrowserCommand("textSwapNewLabels", "'{\"vertical\": " + vertical + "}'");
                }
            }
            else
            {
                SendBrowserCommand("textSwapNewLabels", "'{\"vertical\": " + vertical + "}'");
            }
        }

        public void Font()
        {
            string title = Localization.Controls.Resources.Font;
            List<UICommand> commands = new List<UICommand>() { closeCommand };
            // The view model itself is the dialog's data context, and the only button offered is
            // close.
            FontDialogService.ShowDialog(commands, title, this);
        }

        public void ChangeZoom(RoutedEventArgs args)
        {
            // EditValue of the ribbon item that raised the event must read as an integer, e.g. 150
            // gives '{"zoom": 150}'; non-integer text makes int.Parse throw.
            int value = int.Parse(((BarEditItem)args.Source).EditValue.ToString());
            SendBrowserCommand("zoom", "'{\"zoom\": " + value.ToString() + "}'");
        }

        public void FindAndReplaceContent(string commandName)
        {
            FindReplaceViewModel viewModel = ViewModelSource.Create<FindReplaceViewModel>();
            viewModel.BaseViewModel = this;
            // Index 0 opens the find tab for "find"; any other command name selects index 1.
            viewModel.SelectedInd = (commandName == "find") ? 0 : 1;

            string title = Localization.Controls.Resources.FindAndReplace;
            FindReplaceDialogService.ShowDialog(null, title, viewModel);
        }

        private void CloseOverflowWindow()
        {
            // Closes the overflow window only if it exists and is visible; otherwise nothing
            // happens.
            if (overflowWindow != null && overflowWindow.IsVisible)
            {
                overflowWindow.Close();
                return;
            }
        }

        /// <summary>
        /// Toggles like UserGuide, but the window has a fixed, non-resizable size and gets this
        /// view model as its editor reference.
        /// </summary>
        public void FindLabelsWithOverflow()
        {
            if (overflowWindow != null && overflowWindow.IsVisible)
            {
                overflowWindow.Close();
                return;
            }

            FindLabelsWithOverflowViewModel findLabelsWithOverflowVM = ViewModelSource.Create(() => new FindLabelsWithOverflowViewModel(this));
            FindLabelsWithOverflowView findLabelsWithOverflowView = new FindLabelsWithOverflowView()
            {
                DataContext = findLabelsWithOverflowVM
            };

            overflowWindow = new DXWindow()
            {
                Title = Localization.Controls.Resources.FindWithOverflow,
                ShowIcon = false,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                AllowSystemMenu = false,
                Topmost = true,
                Width = 600,
                Height = 285,
                Content = findLabelsWithOverflowView
            };

            overflowWindow.Show();
        }

        public void ShowInformationMessageBox(String message, String dialogTitle)
        {
            List<UICommand> commands = new List<UICommand>() { okCommand };
            // The delete-labels dialog is used to show any message with a single OK button.
            DeleteLabelsViewModel deleteLabelsVM = ViewModelSource.Create(() => new DeleteLabelsViewModel(message));
            DeleteLabelsDialogService.ShowDialog(commands, dialogTitle, deleteLabelsVM);
        }

        public void BarcodeItemResized(object sender, BarcodeItemResizedEventArgs e)
        {
            // Escaped in the same way as in LockUnlockAction. The JSON is sent to editShape
            // together with the barcode model name and the item id, which is placed between single
            // quotes without escaping.
            var itemJson = brilaRixSerializer.Serialize(e.Item).Replace("\\", "\\\\").Replace("'", "\\'");
            var js = "ZENNETRA.esm.utils.Communicator.getLabelEditorView().executeCommandModelParams('editShape',"
                   + "[{paramName:'shape', model: 'ZENNETRA.esm.model.data.label.BarcodeItem', json: '" + itemJson + "', id:'" + e.ItemId + "'}]);";
            WebBrowser.ExecuteScriptAsync(js);
        }

        public void CheckForMissingFonts(Project project, IMessageBoxService messageBoxService)
        {
            // The query is lazy, so Any and Aggregate each run it again, and every run checks the
            // installed fonts once per document. A project with no documents shows no message.
            var distinctMissingFonts = project.Documents.Where(x => !IsFontInstalled(x.Format.Decoration.Font.Name)).Select(x => x.Format.Decoration.Font.Name).Distinct();
            if (distinctMissingFonts.Any())
            {
                // Names are joined with a comma and a line break, e.g. "A,\r\nB".
                string listOfMissingFonts = distinctMissingFonts.Aggregate((x, y) => x + ",\r\n" + y);
                string msg = string.Format(Localization.Messages.Resources.MissingFontsWarning, listOfMissingFonts, Properties.Settings.Default.DefaultFont.Name);
                messageBoxService.Show(msg, Localization.Controls.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private bool IsFontInstalled(string name)
        {
            using (InstalledFontCollection fontsCollection = new InstalledFontCollection())
            {
                // The name is compared ignoring case under the current culture, and the font
                // collection is disposed after each check.
                return fontsCollection.Families.Any(x => x.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        public bool ShouldPrinterTypeBeChanged()
        {
            // Returns true only when the user answers Yes.
            return
                MessageBoxService.Show(Localization.Messages.Resources.SwitchToNewPrinterTypeConfirm + "\n" + Localization.Messages.Resources.YesNoConfirmation,
                Localization.Controls.Resources.Switch, MessageBoxButton.YesNo)
                .Equals(MessageBoxResult.Yes);
        }

        private bool aba(Object p)
        {
            // Casts the argument to PrinterType, throwing InvalidCastException for any other type,
            // and filters it against the selected document.
            return PrinterTypesCollectionViewFilter((PrinterType)p, SelectedDocument);
        }

        #endregion
    }
}
