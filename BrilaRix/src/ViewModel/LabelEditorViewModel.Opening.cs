/*
 * Handles opening label projects, the options dialog and style lookups from the embedded browser
 * editor, and holds the view model's bound properties and dialog services. OpenProject offers to
 * save unsaved edits, lets the user pick a file, and sends it by extension to one of four file
 * managers. It then re-initialises the editor and records whether the project is password-locked.
 * ApplyOptions and GetDefaultStyles both work through asynchronous script calls into WebBrowser,
 * with their follow-up steps run in callbacks. Project is static, so every instance of this view
 * model shares one open project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CefSharp;
using CefSharp.Wpf;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.DataAnnotations;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Management;
using System.Windows.Documents;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.UI;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Security;
using BrilaRix.Runtime.Serialization;
using Font = BrilaRix.Model.Font;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using Microsoft.Win32;
using NHibernate.Linq;
using log4net;
using PrinterType = BrilaRix.Model.PrinterType;
using BrilaRix.Resources;

namespace BrilaRix.ViewModel {
	public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter {

		#region Opening of projects

		/// <summary>
		/// The save prompt appears only when EditorState.IsDirty is set. Choosing not to save, or
		/// dismissing the prompt, still goes on to the file dialog, and cancelling that dialog
		/// leaves the current project loaded. Imported formats (.pem, Pan-Mark, .lmd) get the
		/// generic new-project name and are never added to recent files. Only the native branch
		/// names the project after its path and records it in RecentFiles.
		/// </summary>
		public void OpenProject()
		{
			if (EditorState.IsDirty)
			{
				string msg = BrilaRix.Resources.Localization.Messages.Resources.DiscardUnsavedChanges;
				List<UICommand> commands = new List<UICommand> { saveCommand, donotSaveCommand };
				// Any result other than saveCommand, including closing the box, skips saving and
				// carries on.
				if (CustomMessageBoxView.ShowDialog(commands, "", ViewModelSource.Create(() => new CustomMessageBoxViewModel(msg))) == saveCommand)
				{
					SaveProject();
				}
			}
			// FilterIndex is 1-based, so 3 preselects the "BrilaRix Plus files (*.pemx)" entry.
			// The .lmd type has no filter of its own and is reachable only through "All files".
			OpenFileDialog openFileDialog = new OpenFileDialog
			{
				DefaultExt = ".pemx",
				FilterIndex = 3,
				Filter = "All files (*.*)|*.*|All BrilaRix files (*.pem; *.pemx)|*.pem; *.pemx|BrilaRix Plus files (*.pemx)|*.pemx|BrilaRix files (*.pem)|*.pem|Pan-Mark files (*.wir; *.pip; *.lbl)|*.wir; *.pip; *.lbl",
				InitialDirectory = LandingPageViewModel.GetOpenLabelsDirectory()
			};
			// ShowDialog returns bool?, so only an explicit true (OK) proceeds. False or null ends
			// the method with nothing changed.
			if (openFileDialog.ShowDialog() == true)
			{
				string fileName = openFileDialog.FileName;
				FileInfo fileInfo = new FileInfo(fileName);
				if (fileInfo.Directory != null)
				{
					// Remembers the chosen file's folder application-wide, so later file dialogs
					// can start there.
					AppManager.Instance.LastDirectory = fileInfo.Directory.FullName;
					openFileDialog.InitialDirectory = AppManager.Instance.LastDirectory;
				}
				// Matching is done on the lower-cased name, so "LABEL.PEM" takes this branch.
				// "label.pemx" does not end in ".pem" and falls through to the native branch at
				// the end.
				if (fileName.ToLower().EndsWith(".pem"))
				{
					try
					{
						// Project is assigned before the null check below. A manager that returns
						// null leaves Project null and returns without calling ReInitProject.
						Project = OpenLegacyFile(fileName);
						AppManager.Instance.ProjectName = BrilaRix.Resources.Localization.Controls.Resources.NewProject;
					}
					catch (Exception ex)
					{
						log.Error("Error opening legacy file " + fileName, ex);
						MessageBoxService.ShowMessage(BrilaRix.Resources.Localization.Messages.Resources.OpenFileError);
						return;
					}
					if (Project == null)
					{
						return;
					}
					ReInitProject();
				}
				else if (fileName.ToLower().EndsWith(".lbl") || fileName.ToLower().EndsWith(".wir") || fileName.ToLower().EndsWith(".pip"))
				{
					// Pan-Mark files (.lbl, .wir, .pip) follow the same pattern as legacy files:
					// log the failure, show the generic open-file error, and return before
					// re-initialising.
					try
					{
						Project = OpenPanMarkFile(fileName);
						AppManager.Instance.ProjectName = BrilaRix.Resources.Localization.Controls.Resources.NewProject;
					}
					catch (Exception ex)
					{
						log.Error("Error opening panmark file " + fileName, ex);
						MessageBoxService.ShowMessage(BrilaRix.Resources.Localization.Messages.Resources.OpenFileError);
						return;
					}
					if (Project == null)
					{
						return;
					}
					ReInitProject();
				}
				else if (fileName.ToLower().EndsWith(".lmd"))
				{
					// The .lmd branch uses the JSoft manager but otherwise mirrors the two import
					// branches above.
					try
					{
						Project = OpenJSoftFile(fileName);
						AppManager.Instance.ProjectName = BrilaRix.Resources.Localization.Controls.Resources.NewProject;
					}
					catch (Exception ex)
					{
						log.Error("Error opening panmark file " + fileName, ex);
						MessageBoxService.ShowMessage(BrilaRix.Resources.Localization.Messages.Resources.OpenFileError);
						return;
					}
					if (Project == null)
					{
						return;
					}
					ReInitProject();
				}
				else
				{
					// Native project files. A failure here shows the error without logging it and
					// returns before ReInitProject. A null from the file manager fails at
					// project.Name inside OpenProject(string) and is caught here too.
					try
					{
						Project = OpenProject(fileName);
					}
					catch (Exception)
					{
						MessageBoxService.ShowMessage(BrilaRix.Resources.Localization.Messages.Resources.OpenFileError);
						return;
					}
					ReInitProject();
					// Only natively opened files reach the recent-files list, and the list is
					// saved to storage immediately after each addition.
					RecentFile recentFile = new RecentFile(fileName);
					RecentFiles.Add(recentFile);
					RecentFiles.Save();
				}
				// Every path that reaches this point has a non-null Project. The null and
				// exception cases returned earlier.
				IsBackstageOpen = false;
				// Any non-empty password marks the project as locked. Null or empty means
				// unlocked.
				bool isLocked = !string.IsNullOrEmpty(Project.Password);
				ProjectProtectionState = new ProtectionState { IsLocked = isLocked };
			}
		}

		private Project OpenLegacyFile(string filename)
		{
			// Delegates entirely to the legacy file manager and passes OpenLegacyFileService
			// through to it.
			return _legacyFileManager.OpenLegacyFile(filename, OpenLegacyFileService, false);
		}

		private Project OpenPanMarkFile(string filename)
		{
			return _panMarkFileManager.OpenPanMarkFile(filename, OpenLegacyFileService);
		}

		private Project OpenJSoftFile(string filename)
		{
			// Unlike the other two import methods, the JSoft manager receives no dialog service.
			return _jSoftFileManager.OpenJSoftProject(filename);
		}

		private Project OpenProject(string filename)
		{
			// The current Project is closed in the file manager before the new file is opened. A
			// failed open therefore still leaves the old project closed there.
			_fileManager.CloseProject(Project);
			Project project = _fileManager.OpenProject(filename, FileOpenLocked);
			// The project name is set to the full path and published to AppManager, so the title
			// reflects the file just opened.
			project.Name = filename;
			AppManager.Instance.ProjectName = project.Name;
			return project;
		}

		#endregion

		#region Options

		/// <summary>
		/// On saveCommand, the method applies the chosen language, stores the default font and
		/// saves all settings. It then reapplies them to the open document, reconfigures the print
		/// logger, sets the unit and refreshes. Any other result reloads Settings.Default from
		/// storage, dropping in-memory changes the options dialog made.
		/// </summary>
		public void OpenOptionsDialog()
		{
			OptionsViewModel optionsViewModel = ViewModelSource.Create<OptionsViewModel>();
			List<UICommand> commands = new List<UICommand> { saveCommand, cancelCommand };
			if (OptionsDialogService.ShowDialog(commands, BrilaRix.Resources.Localization.Controls.Resources.Options, optionsViewModel) == saveCommand)
			{
				PerformLanguageChanging(optionsViewModel.SelectedLanguage.Key);
				BrilaRix.Properties.Settings.Default.DefaultFont = optionsViewModel.Font;
				BrilaRix.Properties.Settings.Default.Save();
				ApplyOptions();
				ConfigurePrintDocLogger();
				// SetUnit receives the name of the MeasurementUnits enum member in upper case, not
				// its numeric value.
				SetUnit(BrilaRix.Properties.Settings.Default.MeasurementUnits.ToString().ToUpper());
				Refresh();
				return;
			}
			BrilaRix.Properties.Settings.Default.Reload();
		}

		public void PerformLanguageChanging(string key)
		{
			// string.Equals here is an ordinal comparison that tolerates nulls. Picking the
			// language already stored does nothing.
			if (!string.Equals(RegistryManager.Instance.GetValue(RegistryManager.LANGUAGE), key))
			{
				// The new language is only written to the registry, and the message tells the user
				// to restart. It is built from the current-language text, a newline, and the same
				// text looked up in the newly chosen language.
				RegistryManager.Instance.SetValue(RegistryManager.LANGUAGE, key);
				MessageBoxService.Show(
					BrilaRix.Resources.Localization.Messages.Resources.RestartApplicationForNewLanguageConfiguration + "\n" + LocaleUtil.Instance().GetLocalizedMessage(key, "RestartApplicationForNewLanguageConfiguration"),
					BrilaRix.Resources.Localization.Controls.Resources.Settings,
					MessageBoxButton.OK);
			}
		}

		/// <summary>
		/// Does nothing when no document is selected. Otherwise the editor is disabled until the
		/// document has been reloaded, when EnableEditor runs as the reload callback.
		/// </summary>
		public void ApplyOptions()
		{
			if (SelectedDocument != null)
			{
				DisableEditor();
				// The selected document is captured before the asynchronous call, so the sync
				// writes into the document that was selected when the call started.
				Document documentToChange = SelectedDocument;
				// The callback first copies the browser's current state of the document back into
				// the model. Without this, edits made in the browser since the last sync would be
				// lost by the reload below.
				GetUpdatedDocumentState(documentFromJs =>
				{
					SyncDocumentWithJS(documentToChange, documentFromJs);
					RowColumnState.IsVisible = false;
					// The format description is cleared, and the unit and ruler are taken fresh
					// from the saved settings. All of these, and the reload, go through
					// SelectedDocument as it is when the callback runs.
					SelectedDocument.Format.Description = "";
					SelectedDocument.Format.UIUnit = BrilaRix.Properties.Settings.Default.MeasurementUnits;
					SelectedDocument.Ruler = BrilaRix.Properties.Settings.Default.RulerState;
					// The property-changed notification is raised for the nested path, so bindings
					// to the format unit update even though the SelectedDocument reference itself
					// has not changed.
					this.RaisePropertyChanged(x => x.SelectedDocument.Format.UIUnit);
					LoadDocumentToEditor(SelectedDocument, EnableEditor, false);
				});
			}
		}

		#endregion

		#region Default styles

		/// <summary>
		/// The script runs asynchronously in the browser. The continuation is scheduled on the
		/// synchronization context of the caller, so when called from the UI thread the action also
		/// runs there.
		/// </summary>
		private void GetDefaultStyles(Action<BrilaRix.Model.Style> action)
		{
			WebBrowser.EvaluateScriptAsync("ZENNETRA.esm.utils.Communicator.getCurrentStyles();")
				.ContinueWith(t => PerformDrawObjectDelegate(t, action), TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// On success, the script's result is treated as a JSON string, and a null result becomes
		/// the literal "null", which yields a null style. When Success is false, the Message text
		/// is handed to the deserializer instead. The action is invoked only when it is non-null.
		/// </summary>
		public void PerformDrawObjectDelegate(Task<JavascriptResponse> jsResponse, Action<BrilaRix.Model.Style> action)
		{
			// Exceptions thrown here end up in the continuation task that GetDefaultStyles creates
			// and does not observe.
			if (jsResponse.IsFaulted)
			{
				throw new InvalidOperationException(jsResponse.Result.Message);
			}
			if (action != null)
			{
				JavascriptResponse response = jsResponse.Result;
				string json = response.Success ? (string)(response.Result ?? "null") : response.Message;
				BrilaRix.Model.Style style = brilaRixSerializer.Deserialize<BrilaRix.Model.Style>(json);
				action(style);
			}
		}

		#endregion

		#region Public VM Properties

		#region Services

		/// <summary>
		/// Each service property returns null in this class. Its ServiceProperty key names the
		/// DevExpress service that the POCO view model resolves in its place.
		/// </summary>
		[ServiceProperty(Key = "ProgressDialogService")]
		protected virtual IDialogService ProgressDialogService => null;

		[ServiceProperty(Key = "EditImportedTextBoxService")]
		protected virtual IDialogService EditImportedTextBoxService => null;

		[ServiceProperty(Key = "PrintProjectDialogService")]
		protected virtual IDialogService PrintProjectDialogService => null;

		[ServiceProperty(Key = "WizardPipemarkerDialogService")]
		protected virtual IDialogService WizardPipemarkerDialogService => null;

		[ServiceProperty(Key = "FormatDialogService")]
		protected virtual IDialogService ShowFormatDialogService => null;

		[ServiceProperty(Key = "SeriesDialogService")]
		protected virtual IDialogService SeriesDialogService => null;

		[ServiceProperty(Key = "BarcodeDialogService")]
		protected virtual IDialogService BarcodeDialogService => null;

		[ServiceProperty(Key = "EditBarcodeDialogService")]
		protected virtual IDialogService EditBarcodeDialogService => null;

		[ServiceProperty(Key = "ImageDialogService")]
		protected virtual IDialogService ImageDialogService => null;

		[ServiceProperty(Key = "LineDialogService")]
		protected virtual IDialogService LineDialogService => null;

		[ServiceProperty(Key = "TableDialogService")]
		protected virtual IDialogService TableDialogService => null;

		[ServiceProperty(Key = "MarginsDialogService")]
		protected virtual IDialogService MarginsDialogService => null;

		[ServiceProperty(Key = "EditTableDialogService")]
		protected virtual IDialogService EditTableDialogService => null;

		[ServiceProperty(Key = "RectangleDialogService")]
		protected virtual IDialogService RectangleDialogService => null;

		[ServiceProperty(Key = "CommonObjectPropertiesDialogService")]
		protected virtual IDialogService CommonObjectPropertiesDialogService => null;

		[ServiceProperty(Key = "EditRectangleDialogService")]
		protected virtual IDialogService EditRectangleDialogService => null;

		[ServiceProperty(Key = "EditLineDialogService")]
		protected virtual IDialogService EditLineDialogService => null;

		[ServiceProperty(Key = "EditImageDialogService")]
		protected virtual IDialogService EditImageDialogService => null;

		[ServiceProperty(Key = "InputItemDialogService")]
		protected virtual IDialogService InputItemDialogService => null;

		[ServiceProperty(Key = "EditInputItemDialogService")]
		protected virtual IDialogService EditInputItemDialogService => null;

		[ServiceProperty(Key = "DateItemDialogService")]
		protected virtual IDialogService DateItemDialogService => null;

		[ServiceProperty(Key = "EditDateItemDialogService")]
		protected virtual IDialogService EditDateItemDialogService => null;

		[ServiceProperty(Key = "InsertLabelsDialogService")]
		protected virtual IDialogService InsertLabelsDialogService => null;

		[ServiceProperty(Key = "DeleteLabelsDialogService")]
		protected virtual IDialogService DeleteLabelsDialogService => null;
		/// <summary>
		/// Used by OpenOptionsDialog, which compares the dialog's result against saveCommand.
		/// </summary>
		[ServiceProperty(Key = "OptionsDialogService")]
		protected virtual IDialogService OptionsDialogService => null;
		[ServiceProperty(Key = "AddDocumentDialogService")]
		protected virtual IDialogService AddDocumentDialogService => null;
		[ServiceProperty(Key = "FavoriteFormatsDialogService")]
		protected virtual IDialogService FavoriteFormatsDialogService => null;
		[ServiceProperty(Key = "FindReplaceDialogService")]
		protected virtual IDialogService FindReplaceDialogService => null;
		[ServiceProperty(Key = "FindLabelsWithOverflowDialogService")]
		protected virtual IDialogService FindLabelsWithOverflowDialogService => null;
		[ServiceProperty(Key = "PrintDialogService")]
		protected virtual IDialogService PrintDialogService => null;
		[ServiceProperty(Key = "PrintAlignDialogService")]
		protected virtual IDialogService PrintAlignDialogService => null;
		[ServiceProperty(Key = "SelectPrinterDialogService")]
		protected virtual IDialogService SelectPrinterDialogService => null;
		[ServiceProperty(Key = "BorderDialogService")]
		protected virtual IDialogService BorderDialogService => null;
		[ServiceProperty(Key = "CircleBorderDialogService")]
		protected virtual IDialogService CircleBorderDialogService => null;
		[ServiceProperty(Key = "RenameDocumentDialogService")]
		protected virtual IDialogService RenameDocumentDialogService => null;
		[ServiceProperty(Key = "ModifyGroupDialogService")]
		protected virtual IDialogService ModifyGroupDialogService => null;
		[ServiceProperty(Key = "ResolvingInputsDialogService")]
		protected virtual IDialogService ResolvingInputsDialogService => null;
		[ServiceProperty(Key = "TextboxItemDialogService")]
		protected virtual IDialogService TextboxItemDialogService => null;
		[ServiceProperty(Key = "CircleItemDialogService")]
		protected virtual IDialogService CircleItemDialogService => null;
		[ServiceProperty(Key = "EditTextboxItemDialogService")]
		protected virtual IDialogService EditTextboxItemDialogService => null;
		[ServiceProperty(Key = "EditCircleItemDialogService")]
		protected virtual IDialogService EditCircleItemDialogService => null;
		[ServiceProperty(Key = "WizardDialogService")]
		protected virtual IDialogService WizardDialogService => null;
		[ServiceProperty(Key = "DataImportDialogService")]
		protected virtual IDialogService DataImportDialogService => null;
		[ServiceProperty(Key = "PrintOffsetDialogService")]
		protected virtual IDialogService PrintOffsetDialogService => null;
		[ServiceProperty(Key = "SettingsService")]
		protected virtual IDialogService SettingsService => null;
		[ServiceProperty(Key = "SetPasswordDialogService")]
		protected virtual IDialogService SetPasswordDialogService => null;
		[ServiceProperty(Key = "PasswordPromptDialogService")]
		protected virtual IDialogService PasswordPromptDialogService => null;
		[ServiceProperty(Key = "TemplateDialogService")]
		protected virtual IDialogService TemplateDialogService => null;
		[ServiceProperty(Key = "EmbossingPrinterService")]
		protected virtual IDialogService EmbossingPrinterService => null;

		/// <summary>
		/// Shows the save-or-discard prompt in OpenProject.
		/// </summary>
		[ServiceProperty(Key = "CustomMessageBoxView")]
		protected virtual IDialogService CustomMessageBoxView => null;
		[ServiceProperty(Key = "MergeFormatsDialogService")]
		public virtual IDialogService MergeFormatsDialogService => null;
		[ServiceProperty(Key = "TwoSidedPrintPreferencesDialogService")]
		public virtual IDialogService TwoSidedPrintPreferencesDialogService => null;
		[ServiceProperty(Key = "ApplyTemplateDialogService")]
		public virtual IDialogService ApplyTemplateDialogService => null;
		[ServiceProperty(Key = "UserGuideDialogService")]
		public virtual IDialogService UserGuideDialogService => null;
		[ServiceProperty(Key = "AboutDialogService")]
		public virtual IDialogService AboutDialogService => null;
		[ServiceProperty(Key = "FontDialogService")]
		protected virtual IDialogService FontDialogService => null;

		[ServiceProperty(Key = "LockDialogService")]
		protected virtual IDialogService LockDialogService => null;
		#endregion

        #region Browser
        /// <summary>
        /// Hosts the JavaScript label editor. GetDefaultStyles and ApplyOptions talk to it through
        /// script calls, so it must be set before either runs.
        /// </summary>
        public IWpfWebBrowser WebBrowser { get; set; }
        #endregion
		/// <summary>
		/// IsDirty on this state decides whether OpenProject offers to save first.
		/// </summary>
		public virtual EditorState EditorState { get; set; }

		public virtual double ZoomTrackerValue { get; set; }

		public virtual bool ListEnabled { get; set; }

		/// <summary>
		/// Static, so the open project is shared by all instances. Each successful open in
		/// OpenProject replaces it.
		/// </summary>
		public static Project Project { get; set; }

		public ObservableCollection<Document> InProjectDocuments { get; set; }

		public virtual float? FontSize { get; set; }

		public virtual bool IsTrial { get; set; }

		public virtual string FontFamily { get; set; }

        public virtual Document SelectedDocument { get; set; }

        public virtual RowColumnState RowColumnState { get; set; }

		#region List of favorite formats, uses also as a Tooltip

		public virtual ObservableCollection<FavoriteFormat> FavoriteFormats { get; set; }

        #endregion List of favorite formats, uses also as a Tooltip

        #region Protection state of the project

        /// <summary>
        /// Replaced with a new ProtectionState after each successful open, rather than changed in
        /// place.
        /// </summary>
        public virtual ProtectionState ProjectProtectionState { get; set; }
        #endregion


        #region List of favorite templates
        public virtual ObservableCollection<FavoriteFormat> FavoriteTemplates { get; set; }

		#endregion List of favorite templates

		#endregion Public Properties (data-bound)

		/// <summary>
		/// Default printer in the system, gets from the Control Panel
		/// </summary>
		public virtual string DefaultPrinter { get; set; }

		/// <summary>
		/// A set of edit modes for the Finite State Machine (FSM)
		/// </summary>
		public virtual SortedSet<string> EditModes { get; set; }

		/// <summary>
		/// As FSM current's state that is an mode of editing
		/// </summary>
		public virtual string FormatState { get; set; }

		/// <summary>
		/// Version of formats
		/// </summary>
		public virtual long FormatsVersion { get; set; }
		/// <summary>
		/// Error text for user television
		/// </summary>
		public virtual string FormatsVersionErrorText { get; set; }

		/// <summary>
		/// Is TRUE is the new labels has been downloading
		/// </summary>
		public virtual bool IsNewFormatsAvailable { get; set; }

		/// <summary>
		/// A list of Fonts for Combobox
		/// </summary>
		public ObservableCollection<string> AvailableFonts
		{
			// On first read, the list is filled as a copy of _regularFonts. Setting it to null
			// makes the next read rebuild it the same way.
			get
			{
				if (_availableFonts == null)
				{
					_availableFonts = new ObservableCollection<string>(_regularFonts);
				}
				return _availableFonts;
			}
			set
			{
				_availableFonts = value;
			}
		}

		#region Printer types and Printer types collection view

		/// <summary>
		/// A list of Printer Types for DX collection view in the status bar
		/// </summary>
		public ObservableCollection<PrinterType> PrinterTypesCollection { get; set; }

		/// <summary>
		/// Collection fto combobox with the logical filtering for correct displaying
		/// </summary>
		public ICollectionView PrinterTypesCollectionView { get; set; }

		/// <summary>
		/// Throwing the logical filtering for the correct list of printer types for current selected document
		/// </summary>
		/// <param name="printerType">A setup printer type</param>
		/// <param name="document">current document in the opened project</param>
		/// <returns>yes/no</returns>
		private bool PrinterTypesCollectionViewFilter(PrinterType printerType, Document document) {
			// A null document hides every printer type.
			if (document == null)
			{
				return false;
			}
			// A printer type is kept when at least one format in Formats has the document's part
			// name and format name and uses a printer type of the same name. For example, if the
			// document's format exists for two printer types, only those two are listed.
			return !Formats.Where(f => f.PartName.Equals(document.Format.PartName)
										&& f.Name.Equals(document.Format.Name)
										&& f.PrinterType.Name.Equals(printerType.Name)).ToList().IsEmpty();
		}
		#endregion

		public string CurrentLanguage { get; set; }
	}
}
