/*
 * Sets up the label editor's view model and creates documents in the open project. The constructor
 * takes shared file managers and utilities, builds the reusable dialog buttons, loads printer
 * types, media types and formats from the NHibernate session into filtered collection views, wires
 * editor and filter events, points the print log at its settings, finds the default printer and
 * checks the licence. Adding a document runs AddDocumentDialog or AddDocumentFromFavoriteFormats,
 * then AddDocument by name, which reloads the Format, then AddDocument(Format), which builds a
 * template-based or empty document, then AddDocumentToEditor. Row and column changes from
 * EditorState update RowColumnState and the EditModes set, and the password methods use dialogs to
 * set, clear or check Project.Password.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Entity;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.UI;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Security;
using BrilaRix.Runtime.Serialization;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using log4net.Core;
using log4net.Appender;
using NHibernate;
using NHibernate.Linq;
using Margins = BrilaRix.Model.Margins;

#endregion

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// View model for label editor module.
    /// </summary>
    public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter
    {
        #region Constructors

        /// <summary>
        /// Default constructor. Initializes necessary collections before our view is initialized.
        /// </summary>
        public LabelEditorViewModel()
        {
            _legacyFileManager = LegacyFileManager.Instance;
            _panMarkFileManager = PanMarkFileManager.Instance;
            _jSoftFileManager = JSoftFileManager.Instance;
            // Close and cancel both report MessageBoxResult.Cancel and act as the dialog's cancel
            // button; they are built once and reused by the dialogs below.
            closeCommand = new UICommand
            {
                Id = MessageBoxResult.Cancel,
                Caption = BrilaRix.Resources.Localization.Controls.Resources.Close,
                IsCancel = true,
                IsDefault = false
            };

            _fileManager = FileManager.Instance;
            PrintFileUtil = PrintFileUtil.GetInstance();
            FormatUtils = FormatUtils.GetInstance();
            PrinterUtil = PrinterUtil.GetInstance();
            _regularFonts = new List<string> { "6", "7", "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72", "144", "256" };
            _embosserFonts = new List<string> { "9", "13" };
            _printOffset = new PrintOffset { Offset = new Margins { Left = 0f, Top = 0f }, Unit = Unit.Millimeters };
            // The save button's command can always execute and does nothing itself; the dialog's
            // returned UICommand is what callers compare against.
            saveCommand = new UICommand
            {
                Caption = BrilaRix.Resources.Localization.Controls.Resources.Save,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x => { }, x => true),
            };
            donotSaveCommand = new UICommand
            {
                Caption = BrilaRix.Resources.Localization.Controls.Resources.DonotSave,
                IsCancel = false,
                IsDefault = true
            };
            okCommand = new UICommand
            {
                Caption = BrilaRix.Resources.Localization.Controls.Resources.OK,
                IsCancel = false,
                IsDefault = true
            };
            cancelCommand = new UICommand
            {
                Id = MessageBoxResult.Cancel,
                Caption = BrilaRix.Resources.Localization.Controls.Resources.Cancel,
                IsCancel = true,
                IsDefault = false
            };
            brilaRixSerializer = new BrilaRixSerializer();
            ZoomTrackerValue = 100;
            EditorState = new EditorState(this);
            RowColumnState = new RowColumnState { IsVisible = false };
            ListEnabled = true;
            // ListEnabled was set to true just above, so the editor starts not busy.
            EditorState.IsBusy = !ListEnabled;
            InProjectDocuments = new ObservableCollection<Document>();
            // Favourites are split by IsTemplate: plain formats here, templates into
            // FavoriteTemplates below.
            FavoriteFormats = new ObservableCollection<FavoriteFormat>(FavoriteFormatList.Instance.Where(f => !f.IsTemplate));

            PrinterTypes = Session.Query<PrinterType>().ToList();
            PrinterTypesCollection = new ObservableCollection<PrinterType>(PrinterTypes);
            MediaTypes = Session.Query<MediaType>().ToList();
            Formats = new ObservableCollection<Format>(Session.Query<Format>().OrderBy(x => x.Name));
            RecentFormats = RecentFormatsList.Instance;
            FavoriteTemplates = new ObservableCollection<FavoriteFormat>(FavoriteFormatList.Instance.Where(f => f.IsTemplate));
            RecentFiles = RecentFilesList.Load();
            // This view wraps the PrinterTypes list itself, while PrinterTypesCollectionView
            // further down wraps a separate ObservableCollection copy with a different filter.
            PrinterTypesView = new ListCollectionView(PrinterTypes);
            PrinterTypesView.Filter = PrinterTypeFilter;
            FormatsView = new ListCollectionView(Formats);
            FormatsView.Filter = FormatViewFilter;
            // Formats in the view are grouped under headers by their PartName property.
            FormatsView.GroupDescriptions.Add(new PropertyGroupDescription("PartName"));
            
            FormatFilter = new FormatFilter();
            // The option is set before the handler is attached, so this first value does not run
            // FilterPropertyChanged.
            FormatFilter.ShowFormatOptions = ShowFormatOptions.All;
            FormatFilter.PropertyChanged += FilterPropertyChanged;
            EditorState.BarcodeItemResized += BarcodeItemResized;
            EditorState.RowColumnChanged += RowColumnChanged;
            ProjectButtonEnabled = true;
            DocumentButtonEnabled = true;
            WizardProjectButtonEnabled = true;
            WizardDocumentButtonEnabled = true;
            CurrentLanguage = RegistryManager.Instance.GetValue(RegistryManager.LANGUAGE);

            Messenger.Default.Register<NotificationMessage<CancelEventArgs>>(this, CloseAction());
            ConfigurePrintDocLogger();
            DefaultPrinter = GetDefaultPrinter();
            EditModes = new SortedSet<string>();
            _automaticUpdateFormats();
            PrinterTypesCollectionView = CollectionViewSource.GetDefaultView(PrinterTypesCollection);
            // The lambda reads SelectedDocument each time the view filters, not when the filter is
            // made, so the view must be refreshed whenever the selected document changes.
            PrinterTypesCollectionView.Filter = p => PrinterTypesCollectionViewFilter((PrinterType)p, SelectedDocument);

            ValidateLicence();
        }

        private Action<NotificationMessage<CancelEventArgs>> CloseAction()
        {
            // Only the CLOSE_APP message is handled; any other message through this registration
            // is ignored.
            return message =>
            {
                if (NotificationMessage<CancelEventArgs>.CLOSE_APP.Equals(message.Message))
                {
                    CloseOverflowWindow();
                    // Setting Cancel when CloseWithResult returns false stops the application from
                    // closing.
                    message.Body.Cancel = !CloseWithResult();
                }
            };
        }

        private void ValidateLicence()
        {
            // LicenseManager.Validate throws a LicenseException when no valid licence is granted,
            // so the constructor does not finish in that case.
            EsmLicense license = (EsmLicense)System.ComponentModel.LicenseManager.Validate(typeof(LabelEditorViewModel), this);
            if (license.IsTrial())
            {
                // IsTrial is true only for a trial licence whose DaysLeft is zero or less; any
                // non-trial licence gives false.
                IsTrial = license.DaysLeft() <= 0;
            }
            else
            {
                IsTrial = false;
            }
        }

        private static string GetDefaultPrinter()
        {
            // One PrinterSettings object is reused, and each installed printer name is assigned in
            // turn to ask whether it is the default; when none is, the result is an empty string.
            PrinterSettings settings = new PrinterSettings();
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                settings.PrinterName = printer;
                if (settings.IsDefaultPrinter)
                {
                    return printer;
                }
            }
            return string.Empty;
        }

        private static void ConfigurePrintDocLogger()
        {
            // First throws if no appender is named PrintDocAppender, and the cast throws if that
            // appender is not a RollingFileAppender.
            RollingFileAppender appender = (RollingFileAppender) log4net.LogManager.GetRepository().GetAppenders().First(x => x.Name.Equals("PrintDocAppender"));
            if (!string.IsNullOrEmpty(BrilaRix.Properties.Settings.Default.LogFolder))
            {
                // Without a LogFolder setting the appender keeps the file path it was configured
                // with.
                appender.File = BrilaRix.Properties.Settings.Default.LogFolder + "\\" + BrilaRix.Properties.Settings.Default.DefaultPrintDocFileName;
            }
            appender.MaxFileSize = BrilaRix.Properties.Settings.Default.PrintLogSize;
            appender.MaxSizeRollBackups = BrilaRix.Properties.Settings.Default.MaxPrintFilesNumber;
            // This assignment replaces the one two lines above, so the size limit is PrintLogSize
            // times 1000; a setting of 500 gives 500000.
            appender.MaxFileSize = BrilaRix.Properties.Settings.Default.PrintLogSize * 1000;
            appender.Threshold = BrilaRix.Properties.Settings.Default.PrintLog ? Level.All : Level.Off;
            // log4net applies changed appender properties only after ActivateOptions, so the
            // settings above take effect here.
            appender.ActivateOptions();
        }

        /// <param name="sender">
        /// EditorState.
        /// </param>
        private void RowColumnChanged(object sender, RowColumnChangedEventArgs e)
        {
            // Position is shown only when exactly one label is selected; no selection or several
            // selected labels hide it.
            if (SelectedDocument != null && e.LabelIndex != null && e.LabelIndex.Count == 1)
            {
                RowColumnState.IsVisible = true;
                int rowsPerPage = SelectedDocument.Format.Page.Layout.Rows;
                int columns = SelectedDocument.Format.Page.Layout.Columns;
                int labelIndex = e.LabelIndex[0];

                // Labels are numbered row by row across pages. Example with 3 columns and 4 rows
                // per page, label index 14: column 14 % 3 = 2, row index 14 / 3 = 4, page 4 / 4 =
                // 1, row 4 % 4 = 0, shown as column 3, row 1, page 2, index 15. A layout with zero
                // columns or rows throws DivideByZeroException.
                int column = labelIndex % columns;

                int rowIndex = labelIndex / columns;

                int page = rowIndex / rowsPerPage;

                int row = rowIndex % rowsPerPage;

                // The stored values are one-based for display, while labelIndex and the derived
                // values are zero-based.
                RowColumnState.Column = ++column;
                RowColumnState.Row = ++row;
                RowColumnState.Page = ++page;
                RowColumnState.Index = labelIndex + 1;
            }
            else
            {
                RowColumnState.IsVisible = false;
            }

            // Edit modes are refreshed on every row or column change, whether or not a position is
            // shown.
            PrepareLabelMode((EditorState) sender);
        }

        protected void PrepareLabelMode(EditorState editorState)
        {
            if (editorState == null)
            {
                return;
            }
            AddOrRemove(editorState, editorState.Wiremarker.Value, BrilaRix.Resources.Localization.Controls.Resources.Wiremarker);
            AddOrRemove(editorState, editorState.DynamicHeight.Value, BrilaRix.Resources.Localization.Controls.Resources.DynamicHeight);
            // FlagMarker is in the set when any of the eight horizontal or vertical flag options
            // is on.
            AddOrRemove(editorState,
                editorState.Flag_HOR_B_M.Value || editorState.Flag_HOR_B_NM.Value ||
                editorState.Flag_HOR_U_M.Value || editorState.Flag_HOR_U_NM.Value ||
                editorState.Flag_VER_L_M.Value || editorState.Flag_VER_L_NM.Value ||
                editorState.Flag_VER_R_M.Value || editorState.Flag_VER_R_NM.Value, "FlagMarker");

            // EditModes is changed in place, which raises no notification by itself, so bindings
            // are told here that it changed.
            this.RaisePropertyChanged(x => EditModes);
        }

        /// <summary>
        /// EditModes is a SortedSet, so adding a mode already present or removing one that is
        /// absent changes nothing; editorState is not used.
        /// </summary>
        protected void AddOrRemove(EditorState editorState, bool flag, string value)
        {
            if (flag)
            {
                EditModes.Add(value);
            }
            else
            {
                EditModes.Remove(value);
            }
        }

        #endregion

        /// <summary>
        /// Opens 'Add Document' dialog and waits for user's action.
        /// </summary>
        public void AddDocumentDialog()
        {
            AddDocumentViewModel addDocumentViewModel = ViewModelSource.Create(() => new AddDocumentViewModel(String.Empty));

            // The Add button is enabled only once a format is chosen. The third argument turns off
            // automatic requery, so the PropertyChanged handler below re-evaluates it on every
            // change of the dialog's view model.
            DelegateCommand<CancelEventArgs> cmd = new DelegateCommand<CancelEventArgs>(x => { }, x => addDocumentViewModel.Format != null, false);
            addDocumentViewModel.PropertyChanged += (o, e) => cmd.RaiseCanExecuteChanged();
            UICommand addCommand = new UICommand
            {
                Caption = BrilaRix.Resources.Localization.Controls.Resources.Add,
                IsCancel = false,
                IsDefault = true,                
                Command = cmd               
            };
            List<UICommand> commands = new List<UICommand>
            {
                addCommand,
                cancelCommand
            };

            string windowName = BrilaRix.Resources.Localization.Controls.Resources.AddNewDocument;
            // A double click in the dialog also adds the document, even when the dialog did not
            // return the Add button.
            if (
                AddDocumentDialogService.ShowDialog(commands, windowName, addDocumentViewModel) == addCommand || addDocumentViewModel.DoubleClicked)
            {
                string model = addDocumentViewModel.Format.Name;
                string printerType = addDocumentViewModel.Format.PrinterType.Name;
                AddDocument(model, printerType);
            }
        }

        private void AddDocument(string formatName, string printerName)
        {
            // An empty printer name matches a format of any printer type. A format that no longer
            // exists is reported, as the landing page does.
            Format format = Session.Query<Format>().Include("PrinterType")
                .FirstOrDefault(f => f.Name.Equals(formatName) && (string.IsNullOrEmpty(printerName) || f.PrinterType.Name.Equals(printerName)));
            if (format == null)
            {
                MessageBoxService.Show(string.Format(BrilaRix.Resources.Localization.Messages.Resources.FormatNotFound, formatName + "-" + printerName),
                    BrilaRix.Resources.Localization.Controls.Resources.AddNewDocument, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Evicting the found format and loading it again by Id gives a Format instance fetched
            // afresh by the session instead of the one the query returned.
            Session.Evict(format);
            format = Session.Get<Format>(format.Id);
            AddDocument(format);
        }

        public void AddDocument(Format format)
        {
            // Template formats get every label filled from the template; other formats get an
            // empty document from DocumentGenerator.
            Document document = format.Template ? CreateDocumentFromTemplate(format) : GenerateEmptyDocument(format);

            AddDocumentToEditor(document);
            RotateView(document.Format.RotationAngle);
        }

        private void AddDocumentToEditor(Document document, bool afterSelectedDoc = false)
        {
            log.Debug($"Project != null : {Project != null}");
            // These log lines dereference Project, so Project must be set before any document is
            // added.
            log.Debug($"Project.Documents != null : {Project.Documents != null}");
            log.Debug($"Project.Documents.Count : {Project.Documents.Count}");
            log.Debug($"InProjectDocuments != null : {InProjectDocuments != null}");
            if (afterSelectedDoc)
            {
                // The new document goes right after the selected one; if SelectedDocument is not
                // in the list, IndexOf gives -1 and the insert goes to position 0.
                int index = InProjectDocuments.IndexOf(SelectedDocument);
                index++;
                InProjectDocuments.Insert(index, document);
                // The same index is used in both lists, which relies on InProjectDocuments and
                // Project.Documents holding the same documents in the same order.
                Project.Documents.Insert(index, document);
            }
            else
            {
                InProjectDocuments.Add(document);
                Project.Documents.Add(document);
            }

            // SelectedDocument is set before the refresh because the printer type filter reads it.
            SelectedDocument = document;
            PrinterTypesCollectionView.Refresh();
            RotateView(document.Format.RotationAngle);
        }

        public void AddDocumentFromFavoriteFormats(string formatName)
        {
            // Only favourite templates are searched, not plain favourite formats; with no match
            // nothing happens.
            FavoriteFormat favoriteTemplate = FavoriteTemplates.FirstOrDefault((f) => f.FormatName.Equals(formatName));
            if (favoriteTemplate != null && favoriteTemplate.FormatName != null)
            {
                // An empty PrinterTypeName lets AddDocument match the format under any printer
                // type.
                AddDocument(favoriteTemplate.FormatName, favoriteTemplate.PrinterTypeName);
            }
        }

        /// <summary>
        /// Opens the set password dialog and calls the project's setter and getter methods on the response.
        /// </summary>
        public void SetProjectPassword()
        {

            SetPasswordViewModel svm = ViewModelSource.Create(() => new SetPasswordViewModel(Project.Password));
            UICommand setCommand = new UICommand
            {
                Caption = BrilaRix.Resources.Localization.Controls.Resources.Set,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x => { }, x => svm.Password != null && !svm.Password.Equals(svm.InitialPassword) && svm.Password.Equals(svm.ConfirmPassword))
            };

            UICommand clearCommand = new UICommand
            {
                Caption = BrilaRix.Resources.Localization.Controls.Resources.ClearPassword,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x => { }, x => svm.InitialPassword != null && svm.Password != null && svm.Password.Equals(svm.ConfirmPassword) && svm.InitialPassword.Equals(svm.ConfirmPassword))
            };

            List<UICommand> commands = new List<UICommand>
            {
                setCommand,
                clearCommand,
                cancelCommand
            };
            string viewHeader = BrilaRix.Resources.Localization.Controls.Resources.SetProjectsPassword;

            var result = SetPasswordDialogService.ShowDialog(commands, viewHeader, svm);
            if (result == setCommand)
            {
                Project.Password = svm.Password;
                // Both Set and Clear leave the project unlocked; cancelling leaves password and
                // lock state unchanged.
                ProjectProtectionState.IsLocked = false;
            }
            else if (result == clearCommand)
            {
                Project.Password = null;
                ProjectProtectionState.IsLocked = false;
            }
        }

        /// <summary>
        /// Returns whether the passwords match.
        /// </summary>
        /// <param name="password">Password the entered one has to match.</param>
        /// <param name="dialogTitle">Dialog header; the unlock caption when not given.</param>
        /// <param name="buttonName">Confirm button caption; the unlock caption when not given.</param>
        public bool EnterPasswordPrompt(string password, string dialogTitle = null, string buttonName = null)
        {
            if(dialogTitle == null)
            {
                dialogTitle = BrilaRix.Resources.Localization.Controls.Resources.UnlockProject;
            }
            if(buttonName == null)
            {
                buttonName = BrilaRix.Resources.Localization.Controls.Resources.Unlock;
            }

            PasswordPromptViewModel ppvm = ViewModelSource.Create(
                () => new PasswordPromptViewModel(password));

            UICommand openCommand = new UICommand
            {
                Caption = buttonName,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x => { }, x => ppvm.ProjectPassword.Equals(ppvm.EnteredPassword))
            };
            List<UICommand> commands = new List<UICommand>
            {
                openCommand,
                cancelCommand
            };
            
            return PasswordPromptDialogService.ShowDialog(commands, dialogTitle, ppvm) == openCommand;
        }

        public void UnlockProject()
        {
            // The lock is removed only on a matching entry; a wrong or cancelled entry leaves it
            // locked.
            if (EnterPasswordPrompt(Project.Password))
            {
                ProjectProtectionState.IsLocked = false;
            }
        }

        /// <summary>
        /// The document is made by DocumentGenerator, which the importers share.
        /// </summary>
        public static Document GenerateEmptyDocument(Format format)
        {
            return DocumentGenerator.GenerateEmptyDocument(format);
        }

        public static Document CreateDocumentFromTemplate(Format templateFormat)
        {
            BrilaRixSerializer serializer = new BrilaRixSerializer();
            // Get template document.
            Document templateDocument = serializer.Deserialize<Document>(templateFormat.TemplateDocument);
            // Get template label from template document.
            Label templateLabel = templateDocument.Labels[0];
            // Generate empty document from format
            Document document = GenerateEmptyDocument(templateFormat);
            // Normalize template's images path before load
            NormalizeTemplateImagesBeforeLoad(templateFormat, templateDocument, document);
            // Fill document with template label
            for (int i = 0; i < document.Labels.Count; i++)
            {
                // Every position holds its own copy of the template label.
                document.Labels[i] = serializer.Deserialize<Label>(serializer.Serialize(templateLabel));
            }
            // Save template label to document's format
            document.Format.TemplateLabel = serializer.Serialize(templateLabel);
            // push template document's image store to new document.
            document.BlobStore = templateDocument.BlobStore;
            // Set lock state from template format.
            document.Locked = !string.IsNullOrEmpty(templateFormat.TemplatePassword);
            document.Flag = null;
            document.Ruler = BrilaRix.Properties.Settings.Default.RulerState;
            // Added Normalisa the unit for UI.
            document.Format.UIUnit =  BrilaRix.Properties.Settings.Default.MeasurementUnits;
            return document;
        }

        private static void NormalizeTemplateImagesBeforeLoad(Format template, Document templateDocument, Document document)
        {
            if (templateDocument.BlobStore != null)
            {
                // Walk trough image names in blob store and rename image names with new document format.
                foreach (var key in templateDocument.BlobStore.Keys.ToList())
                {
                    // First throws if the template format holds no TemplateImage whose ImageId
                    // matches a key in the blob store.
                    TemplateImage templateImage = template.TemplateImages.First(x => x.ImageId.Equals(key));
                    // Push image content to new document
                    document.ImageStore.Add(key, templateImage.Content);
                    // Change image name
                    templateDocument.BlobStore[key] = $"document://images/{document.RuntimeId}/{key}";
                }
            }
        }
    }
}
