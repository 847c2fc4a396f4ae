/*
 * Drives start-up: when the view loads it decides what to open from the command line or from the
 * last-saved-document setting, routes the file to a loader by its extension, and navigates to the
 * label editor with the resulting project or to the landing page on failure. A CSV argument
 * becomes a new one-document project. Its comma-separated fields are read, the user confirms a
 * format in a dialog, and the remaining fields are written into labels. After the start-up
 * branches it checks for a newer format database and, if one exists, offers to download it behind
 * a wait window. The NHibernate session opened in the constructor serves the format lookup and is
 * disposed in the finalizer.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Properties;
using Messages = BrilaRix.Resources.Localization.Messages.Resources;
using BrilaRix.Runtime;
using log4net;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Settings = BrilaRix.Properties.Settings;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    [POCOViewModel]
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so all instances share it; entries go to the logger named LegacyFileManager, not
        /// one named after this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("LegacyFileManager");
        /// <summary>
        /// Opened once per view model and kept for its lifetime; CreateProjectFromCSV queries
        /// formats through it.
        /// </summary>
        private ISession Session;
        private FileManager _fileManager;
        private LegacyFileManager _legacyFileManager;
        private PanMarkFileManager _panMarkFileManager;
        /// <summary>
        /// Created once so ChangeAwaitWindowState can find the same window again by this instance
        /// when it needs to close it.
        /// </summary>
        CustomMessageBoxViewModel awaitMessageBoxViewModel;

        /// <summary>
        /// The DevExpress POCO proxy overrides these null-returning getters to resolve the service
        /// the view registers under each key; on a plain instance they stay null.
        /// </summary>
        [ServiceProperty(Key = "OpenLegacyFileService")]
        protected virtual IDialogService OpenLegacyFileService { get { return null; } }

        [ServiceProperty(Key = "AddDocumentDialogService")]
        protected virtual IDialogService AddDocumentDialogService { get { return null; } }

        [ServiceProperty(Key = "AwaitMessageBoxView")]
        protected virtual IDocumentManagerService AwaitMessageBoxView { get { return null; } }

        [ServiceProperty(Key = "MergeFormatsDialogService")]
        public virtual IDialogService MergeFormatsDialogService { get { return null; } }



        public MainViewModel()
        {
            Session = DbSessionProvider.Instance.OpenSession();
            _fileManager = FileManager.Instance;
            _legacyFileManager = LegacyFileManager.Instance;
            _panMarkFileManager = PanMarkFileManager.Instance;

            // Only the view model is built here; the wait window itself is created on first need
            // in ChangeAwaitWindowState.
            awaitMessageBoxViewModel = ViewModelSource.Create<CustomMessageBoxViewModel>(() => new CustomMessageBoxViewModel(Messages.WaitIntimeUpdating));
        }

        /// <summary>
        /// The finalizer disposes the session; the shared session provider stays open for the
        /// other sessions.
        /// </summary>
        ~MainViewModel()
        {
            if (Session != null)
                Session.Dispose();
        }

        public void OnViewLoaded()
        {
            // Element 0 is the executable path, so a file argument, if present, sits at index 1.
            string[] args = Environment.GetCommandLineArgs();
            List<string> argsList = new List<string>(args);
            // Drops every argument containing "lang" so a language switch cannot take index 1,
            // e.g. [app.exe, x-lang, a.pem] becomes [app.exe, a.pem].
            argsList.RemoveAll(arg => arg.Contains("lang"));
            args = argsList.ToArray();

            if (args.Count() >= 2)
            {
                // This test is case-sensitive, unlike the extension tests in OpenAppProject, so a
                // file named A.CSV takes the other branch.
                if (args[1].EndsWith(".csv"))
                {
                    Project project = CreateProjectFromCSV(args[1]);
                    if (project != null)
                    {
                        AppManager.Instance.ProjectName = Controls.NewProject;
                        NavigationService.Navigate("LabelEditorView", new ObjectHolder<Project>(project), this);
                    }
                    else
                    {
                        // Reached on a read failure, on too few fields, or when no format matches
                        // the name the dialog returned.
                        navigateToLandingPage();
                    }
                }
                else
                {
                    string filename = args[1];
                    try
                    {
                        // Loader errors for .pem, .lbl, .wir and .pip files are caught inside
                        // OpenLegacyFile and OpenPanMarkFile, so this catch sees those only if
                        // navigation throws; errors from the app's own project loader reach it
                        // directly.
                        OpenAppProject(filename);

                    }
                    catch (Exception e)
                    {
                        HandleFileOpenError(e, filename);
                    }
                }

            }
            else
            {
                // With no file argument, the last document is reopened only when the setting
                // allows it and a path was stored.
                if (Settings.Default.OpenLastSavedDocument && !string.IsNullOrEmpty(Settings.Default.LastSavedDocument))
                {
                    try
                    {
                        OpenAppProject(Settings.Default.LastSavedDocument);
                    }
                    catch (Exception e)
                    {
                        HandleFileOpenError(e, Settings.Default.LastSavedDocument);
                    }
                }
                else
                {
                    navigateToLandingPage();
                }
            }
            // Runs after whichever branch above completes, including failed opens, so the
            // format-update check happens on each start-up.
            TryCallUpdateWindow();
        }

        private void navigateToLandingPage()
        {
            NavigationService.Navigate("LandingPageView", null, this);
        }

        /// <summary>
        /// Returns every line of the file in order, or null after showing an error box if opening
        /// or reading throws; callers treat null as nothing to open.
        /// </summary>
        private List<string> ReadFile(string fileName)
        {
            List<string> stringList = new List<string>();
            string line;

            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        stringList.Add(line);
                    }
                    reader.Close();
                }
            }
            catch (Exception)
            {
                MessageBoxService.Show(Messages.CannotOpenFileMsg, Controls.CannotOpenFile, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
            return stringList;
        }

        /// <summary>
        /// Flattens all lines into one field list: each line is split on commas and its fields
        /// appended, so line breaks carry no meaning. Only the last field of each line is checked
        /// and dropped when IsEmpty reports it, e.g. lines "x,fmt," and "A,B" give [x, fmt, A, B].
        /// Split yields at least one field, so data is never empty when Last is called.
        /// </summary>
        private List<string> getData(List<string> stringList)
        {
            char[] delimiterChars = { ',' };
            List<string> data = new List<string>();
            for (int i = 0; i < stringList.Count; i++)
            {
                string[] temporrary = stringList[i].Split(delimiterChars);
                data.AddRange(temporrary);
                if (data.Last().IsEmpty())
                {
                    data.RemoveAt(data.Count - 1);
                }
            }
            return data;
        }

        /// <summary>
        /// Grows the label list to at least data.Count labels, or twice that for two-sided
        /// printing, then replaces the inline content of the first data.Count labels with one
        /// paragraph holding one text part. E.g. 3 values, two-sided, 1 existing label: labels are
        /// added up to 6 and labels 0 to 2 get the values. Labels past data.Count keep their
        /// content.
        /// </summary>
        private void FillLabels(Document document, List<String> data)
        {
            bool twosidedPrint = document.Format.PrinterType.TwoSidedPrint;
            int singleLabelPerPage = twosidedPrint ? 2 : 1;
            for (int i = document.Labels.Count; i < data.Count * singleLabelPerPage; i++)
            {
                document.Labels.Add(new Label());
            }
            for (int i = 0; i < data.Count; i++)
            {
                document.Labels[i].InlineContent = new List<BrilaRix.Model.LabelNs.ContentItem>();
                BrilaRix.Model.LabelNs.Paragraph paragraph = new BrilaRix.Model.LabelNs.Paragraph();
                paragraph.Content = new List<BrilaRix.Model.LabelNs.ContentItem>();
                BrilaRix.Model.LabelNs.TextPart textPart = new BrilaRix.Model.LabelNs.TextPart();
                textPart.Text = data[i];
                paragraph.Content.Add(textPart);
                document.Labels[i].InlineContent.Add(paragraph);
            }
        }

        /// <summary>
        /// Opens the add-document dialog seeded with the given name and returns the chosen format's
        /// name, or null when the dialog ends by anything other than the Add button.
        /// </summary>
        public string FindFormat(string format)
        {
            AddDocumentViewModel addDocumentViewModel = new AddDocumentViewModel(format);
            // The Add command does nothing itself; its can-execute test keeps the button disabled
            // until a format is selected.
            DelegateCommand<CancelEventArgs> saveCommand = new DelegateCommand<CancelEventArgs>(x => { }, x => addDocumentViewModel.Format != null, false);
            // With useCommandManager set to false WPF never re-queries the command on its own, so
            // each property change on the dialog's view model raises CanExecuteChanged and the
            // button follows the selection.
            addDocumentViewModel.PropertyChanged += (o, e) => { saveCommand.RaiseCanExecuteChanged(); };
            UICommand okCommand = new UICommand()
            {
                Caption = Controls.Add,
                IsCancel = false,
                IsDefault = true,
                Command = saveCommand
            };
            var commands = new List<UICommand>() { okCommand };

            if (AddDocumentDialogService.ShowDialog(commands, Controls.AddNewDocument, addDocumentViewModel) == okCommand)
            {
                return addDocumentViewModel.Format.Name;
            }
            return null;
        }

        /// <summary>
        /// Needs at least three fields. Field 1 is the format name offered to the dialog, and
        /// fields from index 2 on become label texts. Field 0 is not used here. With two or fewer
        /// fields an error box is shown. Any failure returns null, and the caller then shows the
        /// landing page.
        /// </summary>
        private Project CreateProjectFromCSV(string fileName)
        {
            List<String> stringList = ReadFile(fileName);
            if (stringList != null)
            {
                List<String> data = getData(stringList);
                if (data.Count > 2)
                {
                    string formatName = data[1];
                    formatName = FindFormat(formatName);
                    // The dialog's answer decides the format, not the CSV's name; the first stored
                    // format with exactly that name is used.
                    Format format = Session.Query<Format>().FirstOrDefault(x => x.Name.Equals(formatName));
                    if (format != null)
                    {
                        return GenerateProject(data, format);
                    }
                }
                else
                {
                    MessageBoxService.Show(Messages.FileFormatIsWrong, Controls.CannotOpenFile, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            return null;
        }

        private Project GenerateProject(List<string> data, Format format)
        {
            if (format != null)
            {
                Document document = LabelEditorViewModel.GenerateEmptyDocument(format);
                // Removes the two leading fields in place, so the caller's list changes too.
                data.RemoveRange(0, 2);
                FillLabels(document, data);
                Project project = new Project
                {
                    Documents = new List<Document> { document }
                };
                return project;
            }
            return null;
        }

        /// <summary>
        /// Logs the failure, then shows the landing page with the message text as the navigation
        /// parameter.
        /// </summary>
        private void HandleFileOpenError(Exception e, string fileName)
        {
            string logMsg = "File : " + fileName + " can not be opened!";
            log.ErrorFormat(logMsg);
            log.Debug(e.Message, e);
            NavigationService.Navigate("LandingPageView", "There was a problem opening file: " + fileName, this);
        }

        /// <summary>
        /// Chooses the loader by extension, ignoring case: .pem uses the legacy loader; .lbl, .wir
        /// and .pip use the PanMark loader; .lmd goes to the landing page, which reads it; anything
        /// else is opened as the app's own project.
        /// </summary>
        protected void OpenAppProject(string fileName)
        {
            if (fileName.ToLower().EndsWith(".pem"))
            {
                OpenLegacyFile(fileName);
            } else if (fileName.ToLower().EndsWith(".lbl") || fileName.ToLower().EndsWith(".wir") || fileName.ToLower().EndsWith(".pip"))
            {
                OpenPanMarkFile(fileName);
            }
            else if (fileName.ToLower().EndsWith(".lmd"))
            {
                // The landing page opens the older .lmd files (its "open" parameter).
                NavigationService.Navigate("LandingPageView", new object[] { "open", fileName }, this);
            }
            else
            {
                OpenProject(fileName);
            }
        }

        private void OpenProject(string filename)
        {
            // The callback marks the whole app read-only when the file manager invokes it; when it
            // does so is decided inside FileManager.
            Project project = _fileManager.OpenProject(filename, () =>
            {
                AppManager.Instance.ReadOnly = true;
            });
            // The full path serves as both the project's name and the app-wide ProjectName.
            project.Name = filename;
            AppManager.Instance.ProjectName = filename;
            NavigationService.Navigate("LabelEditorView", new ObjectHolder<Project>(project), this);
        }

        private void OpenLegacyFile(string filename)
        {
            Project project;
            try
            {
                // The dialog service is handed to the loader together with a false flag.
                project = _legacyFileManager.OpenLegacyFile(filename, OpenLegacyFileService, false);
            }
            catch (Exception ex)
            {
                // Failures are logged and shown here and not rethrown, so the caller's error
                // handling does not run and the current view stays.
                log.Error("Error opening legacy file " + filename, ex);
                MessageBoxService.ShowMessage(Messages.OpenFileError);
                return;
            }
            // A null project leaves the view unchanged and shows no message.
            if (project != null)
            {
                NavigationService.Navigate("LabelEditorView", new ObjectHolder<Project>(project), this);
                AppManager.Instance.ProjectName = Controls.NewProject;
            }
        }

        private void OpenPanMarkFile(string filename)
        {
            Project project;
            try
            {
                // Receives the same dialog service as the legacy loader.
                project = _panMarkFileManager.OpenPanMarkFile(filename, OpenLegacyFileService);
            }
            catch (Exception ex)
            {
                log.Error("Error opening panmark file " + filename, ex);
                MessageBoxService.ShowMessage(Messages.OpenFileError);
                return;
            }
            if (project != null)
            {
                NavigationService.Navigate("LabelEditorView", new ObjectHolder<Project>(project), this);
                AppManager.Instance.ProjectName = Controls.NewProject;
            }
        }

        /// <summary>
        /// True only when automatic format updates are enabled, the version query reports no error
        /// and the remote version is higher; Value[0] must hold a boxed long for the cast to
        /// succeed. E.g. remote 12 against local 11 gives true, 11 against 11 gives false.
        /// </summary>
        private bool CheckUpdate()
        {
            if (Settings.Default.AutomaticallyFormatUpdate)
            {
                ResultWrapper<object[]> url = UpdateFormatsManager.Instance.GetFormatsVersion();
                if (string.IsNullOrEmpty(url.ErrorText) && ((long)url.Value[0]) > DataBaseMigrationUtils.Insance().GetDbVersion().Version)
                {
                    return true;
                }
            }
            return false;
        }

        public void TryCallUpdateWindow()
        {
            // CheckUpdate runs on a pool thread, but GetResult blocks the caller until it finishes
            // and rethrows any exception from it.
            var myTask = Task.Run(() => CheckUpdate());
            bool taskRes = myTask.GetAwaiter().GetResult();
            myTask.Dispose();
            if (taskRes)
            {
                // At start-up the dialog opens only after CheckUpdate found a newer version.
                UpdateFormatDialog();
            }
        }

        /// <summary>
        /// Queries both versions again, not reusing CheckUpdate's result, and ignores the
        /// automatic-update setting. A failed query shows an error box; a newer remote version
        /// prompts before downloading; otherwise the formats are reported as current.
        /// </summary>
        public void UpdateFormatDialog()
        {
            ResultWrapper<object[]> url = UpdateFormatsManager.Instance.GetFormatsVersion();
            long dbVersion = DataBaseMigrationUtils.Insance().GetDbVersion().Version;
            if (!string.IsNullOrEmpty(url.ErrorText))
            {
                MessageBoxService.Show(url.ErrorText, Controls.ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (((long)url.Value[0]) > dbVersion)
            {
                // The message is filled with the local version, the remote version and Value[1],
                // in that order.
                if (MessageBoxService.Show(string.Format(Messages.DownloadUpdateFormats, dbVersion, url.Value[0], url.Value[1]), Controls.Update, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    ChangeAwaitWindowState(true);
                    // Pumps the dispatcher once at background priority so queued higher-priority
                    // work such as rendering runs and the wait window appears before the blocking
                    // update starts.
                    System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                    // Runs on the calling thread and returns before the wait window is closed
                    // below.
                    UpdateFormatsManager.Instance.UpdateFormats(this, Convert.ToInt64(url.Value[0]));
                    ChangeAwaitWindowState(false);
                }
            }
            else
            {
                MessageBoxService.Show(Messages.VersionFormatsNewest, Controls.Update, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// True creates the window on first use and shows it; false force-closes it if found and
        /// otherwise does nothing.
        /// </summary>
        private void ChangeAwaitWindowState(bool isActive)
        {
            var awaitMessageBoxView = AwaitMessageBoxView.FindDocument(awaitMessageBoxViewModel);
            if (awaitMessageBoxView != null && isActive == false)
            {
                awaitMessageBoxView.Close(forceClose: true);
            }
            else if (isActive)
            {
                if (awaitMessageBoxView == null)
                    awaitMessageBoxView = AwaitMessageBoxView.CreateDocument(awaitMessageBoxViewModel);
                awaitMessageBoxView.Show();
            }
        }
    }
}
