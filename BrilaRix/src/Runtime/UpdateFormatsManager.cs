/*
 * Brings the local database up to date with a published package of printer types, media types,
 * wizards and label formats. GetFormatsVersion reads the version number of the available package,
 * and UpdateFormats then loads that package and applies it. Both methods pick the same source: the
 * install folder when an install is pending, a download from the update URL into ProgramData when
 * no update folder is set, or else the update folder. UpdateFormats writes printer and media types
 * before formats, because PrepareForSave swaps each format's references for the stored entities
 * with the same name. All database work runs through one NHibernate session opened when the
 * singleton is created.
 */
namespace BrilaRix.Runtime {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Windows;

    using DevExpress.Mvvm;
    using DevExpress.Mvvm.POCO;

    using BrilaRix.CommonUtils;
    using BrilaRix.Model;
    using BrilaRix.Model.Wizard;
    using BrilaRix.PrintDoc.Utils;
    using BrilaRix.Properties;
    using BrilaRix.ViewModel;
    using NHibernate;
    using NHibernate.Linq;

    using log4net;
    using Settings = BrilaRix.Properties.Settings;

    public sealed class UpdateFormatsManager
    {
        private const string LS8 = "LS8";
        private const string PortableThermal = "Portable Thermal";
        private FullDataFileManager _fileManager = FullDataFileManager.Instance;
        /// <summary>
        /// Opened once per instance and shared by every query, save and transaction below; it is
        /// only disposed in the finalizer.
        /// </summary>
        private ISession Session = DbSessionProvider.Instance.OpenSession();
        private EMContext _emContext = EMContext.Instance;
        private FontUtil fontUtil = FontUtil.Instance();

        /// <summary>
        /// The merge dialog's result is compared by reference against this instance, so the dialog
        /// must be given this exact object.
        /// </summary>
        private readonly UICommand saveCommand = new UICommand
                                                     {
                                                         Caption =
                                                             BrilaRix.Resources.Localization.Controls.Resources
                                                                 .Save,
                                                         IsCancel = false,
                                                         IsDefault = true
                                                     };

        private readonly UICommand cancelCommand = new UICommand
                                                       {
                                                           Id = MessageBoxResult.Cancel,
                                                           Caption =
                                                               BrilaRix.Resources.Localization.Controls.Resources
                                                                   .Cancel,
                                                           IsCancel = true,
                                                           IsDefault = false
                                                       };

        /// <summary>
        /// Volatile so the double-checked lock in Instance never hands out a reference before
        /// construction has finished.
        /// </summary>
        private static volatile UpdateFormatsManager instance;

        private static object syncRoot = new object();
        private static ILog AnotarLogger = LogManager.GetLogger("BrilaRix.Runtime.UpdateFormatsManager");

        /// <summary>
        /// Matches a stored format to the imported side of a merge by format name and printer type
        /// name; the version is ignored.
        /// </summary>
        public class FormatFilter
        {
            private MergeFormat _mergeFormat;

            public FormatFilter(MergeFormat mergeFormat)
            {
                _mergeFormat = mergeFormat;
            }

            public bool Filter(Format f)
            {
                return f.Name.Equals(_mergeFormat.Imported.Name) &&
                       f.PrinterType.Name.Equals(_mergeFormat.Imported.PrinterType.Name);
            }
        }

        /// <summary>
        /// The second null check inside the lock stops two threads that both passed the first check
        /// from each creating an instance.
        /// </summary>
        public static UpdateFormatsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new UpdateFormatsManager();
                    }
                }

                return instance;
            }
        }

        ~UpdateFormatsManager()
        {
            if (Session != null)
            {
                Session.Dispose();
            }
        }

        /// <summary>
        /// Value[0] receives the package version as a long and stays null on any failure. Value[1]
        /// is always set to the location that was read: the URL when a download was attempted,
        /// otherwise the local file path. Each step runs only while ErrorText is still empty, so
        /// the first error is the one reported.
        /// </summary>
        public ResultWrapper<object[]> GetFormatsVersion()
        {
            ResultWrapper<object[]> resultWrapper = new ResultWrapper<object[]>();
            resultWrapper.Value = new object[2];
            string path;
            string versionUrlPath = null;

            // A pending install takes priority over both the web download and the configured
            // update folder.
            if (Settings.Default.InstallUpdateFormats && !string.IsNullOrEmpty(Settings.Default.InstallUpdateFormatsFolder))
            {
                path = Path.Combine(Settings.Default.InstallUpdateFormatsFolder, Settings.Default.VersionUpdateFormatsFilename);
            }
            else if (string.IsNullOrEmpty(Settings.Default.UpdateLocationFolder))
            {
                path = Path.Combine(Settings.Default.ProgramData, Settings.Default.VersionUpdateFormatsFilename);
                // Trailing slashes are trimmed first so exactly one '/' joins the base and the
                // file name, e.g. base "x/y/" gives "x/y/" plus the name.
                versionUrlPath = Settings.Default.UpdateFormatsUrl.TrimEnd('/', '\\') + "/" + Settings.Default.VersionUpdateFormatsFilename;

                WebClient client = new WebClient();

                try
                {
                    // The download overwrites the local copy in ProgramData, and that local copy
                    // is what gets read below.
                    client.DownloadFile(versionUrlPath, path);
                }
                catch (Exception ex)
                {
                    resultWrapper.ErrorText = string.Format(Resources.Localization.Messages.Resources.CannotOpenVersionFile, versionUrlPath);
                    AnotarLogger.DebugFormat("Method: 'ResultWrapper<Object[]> GetFormatsVersion()'. Line: ~102. " + ex.ToString());
                }
            }
            else
            {
                path = Path.Combine(Settings.Default.UpdateLocationFolder, Settings.Default.VersionUpdateFormatsFilename);
            }

            if (string.IsNullOrEmpty(resultWrapper.ErrorText))
            {
                string content = "";
                try
                {
                    content = File.ReadAllText(path);
                }
                catch (Exception ex)
                {
                    resultWrapper.ErrorText = string.Format(Resources.Localization.Messages.Resources.CannotOpenVersionFile, path);
                    AnotarLogger.DebugFormat("Method: 'ResultWrapper<Object[]> GetFormatsVersion()'. Line: ~122. " + ex.ToString());
                }

                if (string.IsNullOrEmpty(resultWrapper.ErrorText))
                {
                    try
                    {
                        // The file must hold only an integer; surrounding whitespace such as a
                        // trailing newline is accepted, while any other text gives
                        // WrongVersionFileFormat.
                        resultWrapper.Value[0] = Convert.ToInt64(content);
                    }
                    catch (Exception)
                    {
                        resultWrapper.ErrorText = string.Format(Resources.Localization.Messages.Resources.WrongVersionFileFormat,
                            string.IsNullOrEmpty(versionUrlPath) ? path : versionUrlPath);
                    }
                }
            }
            
            resultWrapper.Value[1] = string.IsNullOrEmpty(versionUrlPath) ? path : versionUrlPath;

            return resultWrapper;
        }
         
        /// <summary>
        /// Returns Value true unless the package could not be downloaded or applied. Wizards are
        /// saved first, then printer types and media types each commit in their own transaction,
        /// and the formats follow in a third transaction. A failure in the formats step does not
        /// undo the types that have already been committed. Every exception after the download is
        /// caught and reported as FileCannotBeOpened for the package path.
        /// </summary>
        public ResultWrapper<bool> UpdateFormats(BaseViewModel viewModel, long formatVersion)
        {
            string path;
            string fileUrlPath = null;
            List<Format> importedFormats = null;
            ResultWrapper<bool> finalResult = new ResultWrapper<bool>();
            finalResult.Value = true;

            if (Settings.Default.InstallUpdateFormats && !string.IsNullOrEmpty(Settings.Default.InstallUpdateFormatsFolder))
            {
                path = Path.Combine(Settings.Default.InstallUpdateFormatsFolder, Settings.Default.UpdateFormatsFilename);
            }
            else if (string.IsNullOrEmpty(Settings.Default.UpdateLocationFolder))
            {
                path = Path.Combine(Settings.Default.ProgramData, Settings.Default.UpdateFormatsFilename);
                fileUrlPath = Settings.Default.UpdateFormatsUrl.TrimEnd('/', '\\') + "/" + Settings.Default.UpdateFormatsFilename;

                WebClient client = new WebClient();

                try
                {
                    client.DownloadFile(fileUrlPath, path);
                }
                catch (Exception ex)
                {
                    finalResult.Value = false;
                    finalResult.ErrorText = string.Format(Resources.Localization.Messages.Resources.CannotOpenVersionFile, fileUrlPath);

                    viewModel.MessageBoxService.Show(string.Format(Resources.Localization.Messages.Resources.CannotOpenVersionFile, fileUrlPath),
                        Resources.Localization.Controls.Resources.ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                    AnotarLogger.DebugFormat("Method: 'ResultWrapper<Boolean> UpdateFormats(BaseViewModel, Int64)'. Line: ~182. " + ex.ToString());
                }
            }
            else
            {
                // Unlike the version lookup, this joins the folder and the file name with a
                // backslash after trimming separators, rather than using Path.Combine.
                path = Settings.Default.UpdateLocationFolder.TrimEnd('/', '\\') + "\\" + Settings.Default.UpdateFormatsFilename;
            }

            if (finalResult.Value)
            {
                UpdateDataWrapper dataWrapper = null;

                try
                {
                    // A null result skips the database steps, but the code still runs the XML
                    // refresh and shows the success message.
                    dataWrapper = _fileManager.Open<UpdateDataWrapper>(path);

                    if (dataWrapper != null)
                    {
                        UpdateWizards(dataWrapper.Wizards);

                        LabelEditorViewModel viewModelInedit = viewModel as LabelEditorViewModel;

                        // Printer types must be stored before formats are handled, because
                        // PrepareForSave looks them up by name.
                        using (var transaction = Session.BeginTransaction())
                        {
                            UpdatePrinterTypes(dataWrapper.PrinterTypes, viewModelInedit);
                            transaction.Commit();
                        }

                        using (var transaction = Session.BeginTransaction())
                        {
                            UpdateMediaTypes(dataWrapper.MediaTypes, viewModelInedit);
                            transaction.Commit();
                        }

                        using (var transaction = Session.BeginTransaction())
                        {
                            importedFormats = dataWrapper.Formats;

                            // Only formats with a decoration font are checked; a format without a
                            // decoration or font is never excluded for its font.
                            List<Format> wrongFontFormats = importedFormats.Where(f => f.Decoration != null && f.Decoration.Font != null && !fontUtil.IsAvailable(f.Decoration.Font.Name))
                                .ToList();

                            if (!wrongFontFormats.IsEmpty())
                            {
                                var unsupportedFonts = PrepareUnsupportedFonts(wrongFontFormats);
                                if (viewModel.MessageBoxService.Show(String.Format(Resources.Localization.Messages.Resources.UnsupportedFontType, unsupportedFonts), "",
                                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    // Yes keeps every format and replaces each unavailable font
                                    // with the configured default font object.
                                    importedFormats.ForEach(f =>
                                    {
                                        if (f.Decoration != null && f.Decoration.Font != null)
                                        {
                                            var fontName = f.Decoration.Font.Name;
                                            if (!(fontUtil.IsAvailable(fontName)))
                                                f.Decoration.Font = Settings.Default.DefaultFont;
                                        }
                                    });
                                }
                                else
                                {
                                    // No drops the affected formats from the import list, so they
                                    // are neither merged nor added as new.
                                    wrongFontFormats.ForEach(f => importedFormats.Remove(f));
                                    viewModel.MessageBoxService.Show(Resources.Localization.Messages.Resources.ExcludeFormatForUpdate, "",
                                        MessageBoxButton.OK);
                                }
                            }

                            List<Format> userFormats = (from UserFormat in Session.Query<Format>() select UserFormat)
                                .ToList();

                            // A conflict only arises when the database holds the same name and
                            // printer type at a lower version. Imported formats whose version is
                            // equal to or older than the stored one match neither a conflict nor a
                            // new format, so they are skipped.
                            Collection<MergeFormat> conflicts = FindConflicts(importedFormats, userFormats);

                            if (!conflicts.IsEmpty())
                            {
                                var mergeFormatsViewModel = ViewModelSource.Create(() => new MergeFormatsViewModel(conflicts));

                                // When the caller is not the label editor, the view model is cast
                                // to MainViewModel to get its dialog service.
                                var dialogResult = (viewModelInedit == null
                                    ? ((MainViewModel)viewModel).MergeFormatsDialogService
                                    : viewModelInedit.MergeFormatsDialogService).ShowDialog(
                                        new List<UICommand>() { saveCommand, cancelCommand },
                                        Resources.Localization.Controls.Resources
                                                            .ResolveConflicts, mergeFormatsViewModel);

                                if (dialogResult == saveCommand)
                                {
                                    SaveMergedFormats(mergeFormatsViewModel.Formats, viewModelInedit);

                                    // New formats are saved after the merges, so they are checked
                                    // against a fresh query of the database.
                                    FindAndSaveNewFormats(dataWrapper, importedFormats, viewModelInedit);
                                }
                                else
                                {
                                    // Cancelling returns with Value still true. The transaction is
                                    // disposed without a commit, so the format changes made in
                                    // this session are rolled back. The printer and media types
                                    // were already committed.
                                    return finalResult;
                                }
                            }
                            else
                            {
                                FindAndSaveNewFormats(dataWrapper, importedFormats, viewModelInedit);
                            }

                            // The stored database version is raised only after all format changes
                            // are queued, and it is committed in the same transaction as those
                            // changes.
                            DataBaseMigrationUtils.Insance().UpdateDbVersion(formatVersion);

                            Settings.Default.Save();
                            transaction.Commit();
                        }
                    }

                    OldFormatUtil.Instance.UpdateFormatsXmlFile();

                    // This flag is cleared after the Settings.Default.Save call above, so that
                    // call does not persist the change.
                    Settings.Default.InstallUpdateFormats = false;

                    viewModel.MessageBoxService.ShowMessage(Resources.Localization.Messages.Resources.FormatsAndTemplatesSuccessfullyImported);
                }
                catch (Exception ex)
                {
                    finalResult.Value = false;
                    finalResult.ErrorText = string.Format(Resources.Localization.Messages.Resources.FileCannotBeOpened, path);

                    viewModel.MessageBoxService.ShowMessage(string.Format(Resources.Localization.Messages.Resources.FileCannotBeOpened, path));
                    AnotarLogger.DebugFormat("Method: 'ResultWrapper<Boolean> UpdateFormats(BaseViewModel, Int64)'. Line: ~317. " + ex.ToString());
                }
            }

            return finalResult;
        }

        /// <summary>
        /// Builds the list of distinct font names for the warning message, keeping the order in
        /// which they are first met. Each name is followed by " ," and only the final comma is cut
        /// off. For example, fonts A, B, A give "A ,B ,", which becomes "A ,B " with a trailing
        /// space.
        /// </summary>
        private string PrepareUnsupportedFonts(List<Format> wrongFontFormats)
        {
            HashSet<string> fonts = new HashSet<string>();
            string font = "";
            wrongFontFormats.ForEach(f =>
            {
                if (fonts.Add(f.Decoration.Font.Name))
                {
                    font += f.Decoration.Font.Name + " ,";
                }
            });

            if (!string.IsNullOrEmpty(font))
            {
                font = font.Substring(0, font.Length - 1);
            }

            return font;
        }

        /// <summary>
        /// For each imported format, the code picks the highest stored version below the imported
        /// one that has the same name and printer type. For example, stored versions 1 and 3 with
        /// an imported version 4 give one pair, (3, 4). Stored version 5 against an imported
        /// version 4 gives no pair. At most one pair is created per imported format.
        /// </summary>
        public Collection<MergeFormat> FindConflicts(List<Format> imported, List<Format> user)
        {
            Collection<MergeFormat> conflicts = new Collection<MergeFormat>();

            foreach (Format format in imported)
            {
                List<Format> oldFormat = user
                    .Where(
                        f =>
                            f.Name.Equals(format.Name) && f.PrinterType.Name.Equals(format.PrinterType.Name) &&
                            f.Version < format.Version)
                    .ToList();

                if (!oldFormat.IsEmpty())
                {
                    var oldFormatsFromUser = oldFormat.OrderByDescending(x => x.Version);
                    //and only 1, because all bigger version already updated
                    var currentFormat = oldFormatsFromUser.First();

                    conflicts.Add(new MergeFormat(currentFormat, format));
                }
            }

            return conflicts;
        }

        /// <summary>
        /// Saves each imported format that has no stored format with the same name and printer type
        /// name. Clearing the Id makes the save insert a new row instead of targeting the Id that
        /// came from the package. The editor's list, when present, receives each inserted format.
        /// </summary>
        protected void FindAndSaveNewFormats(UpdateDataWrapper dataWrapper, List<Format> imported, LabelEditorViewModel viewModel)
        {
            List<Format> userFormats = (from UserFormat in Session.Query<Format>() select UserFormat).ToList();

            foreach (var format in imported)
            {
                //if does not exist in DB
                if (userFormats.Where(f => f.Name.Equals(format.Name) && f.PrinterType.Name.Equals(format.PrinterType.Name)).ToList()
                    .IsEmpty())
                {
                    format.Id = null;
                    PrepareForSave(format);

                    Session.SaveOrUpdate(format);
                    if (viewModel != null)
                    {
                        viewModel.Formats.Add(format);
                    }
                }
            }
        }

        /// <summary>
        /// KeepOld keeps the user's format under a new name and inserts the imported one as a
        /// separate row. Otherwise the imported format takes over the Id of the stored format that
        /// matches it, and Merge overwrites that row.
        /// </summary>
        protected void SaveMergedFormats(Collection<MergeFormat> formats, LabelEditorViewModel viewModel)
        {
            foreach (MergeFormat format in formats)
            {
                if (format.KeepOld)
                {
                    Format user = format.User;
                    // A version suffix is appended, e.g. "Label" at version 3 becomes "Label_3",
                    // so the old and new formats no longer share a name.
                    user.Name = user.Name + "_" + format.User.Version;
                    PrepareForSave(format.User);
                    Session.Update(format.User);
                    if (viewModel != null)
                    {
                        // Only the renamed format is added to the editor's list here; the imported
                        // copy is not added.
                        viewModel.Formats.Add(format.User);
                    }

                    // Flushing writes the rename before the imported format, which uses the old
                    // name, is inserted.
                    Session.Flush();

                    format.Imported.Id = null;
                    PrepareForSave(format.Imported);
                    Session.SaveOrUpdate(format.Imported);
                }
                else
                {
                    // FormatFilter.Filter is passed as a delegate, so the match runs in memory
                    // over every stored format. The Id is null when no stored format matches, in
                    // which case Merge stores the format as new.
                    format.Imported.Id =
                        (from UserFormat in Session.Query<Format>() select UserFormat).FirstOrDefault(new FormatFilter(format).Filter)
                            ?.Id;

                    PrepareForSave(format.Imported);
                    Session.Merge(format.Imported);
                }
            }
        }

        /// <summary>
        /// Makes an imported format ready to be written in this session. It replaces its media type
        /// and printer type with the stored entities of the same name, and a name with no stored
        /// match leaves the reference null. It also swaps an unavailable font name for the default
        /// font name and rebuilds its template images.
        /// </summary>
        protected void PrepareForSave(Format format)
        {
            if (format != null)
            {
                if (format.MediaType != null)
                {
                    MediaType mediaType = Session.Query<MediaType>().FirstOrDefault(x => x.Name.Equals(format.MediaType.Name));
                    format.MediaType = mediaType;
                }

                if (format.PrinterType != null)
                {
                    PrinterType printerType = Session.Query<PrinterType>().FirstOrDefault(x => x.Name.Equals(format.PrinterType.Name));
                    format.PrinterType = printerType;
                }

                if (format.Decoration != null && format.Decoration.Font != null)
                {
                    var fontName = format.Decoration.Font.Name;
                    if (!fontUtil.IsAvailable(fontName))
                        format.Decoration.Font.Name = Settings.Default.DefaultFont.Name;
                }

                if (format.TemplateImages != null)
                {
                    IList<TemplateImage> copiedImages = new List<TemplateImage>();

                    foreach (TemplateImage file in format.TemplateImages)
                    {
                        // The copies carry only ImageId and Content, so any identity that came
                        // from the package is dropped and the images are saved as new rows.
                        copiedImages.Add(new TemplateImage
                                         {
                                             ImageId = file.ImageId,
                                             Content = file.Content
                                         });
                    }

                    format.TemplateImages.Clear();

                    foreach (TemplateImage file in copiedImages)
                    {
                        format.TemplateImages.Add(file);
                    }
                }
                else
                {
                    // A null image list is replaced with an empty list, so a prepared format
                    // always has a non-null TemplateImages.
                    format.TemplateImages = new List<TemplateImage>();
                }
            }
        }

        private void UpdateWizards(List<Wizard> wizards)
        {
            // A null or empty wizard list is skipped; otherwise the whole list is handed to
            // EMContext outside any of this session's transactions.
            if (wizards != null && !wizards.IsEmpty())
            {
                _emContext.SaveWizars(wizards);
            }
        }

        /// <summary>
        /// Each media type is matched by name. A match takes the stored Id and is merged over that
        /// row; a new name is inserted with a cleared Id and appended to the editor's list.
        /// </summary>
        private void UpdateMediaTypes(List<MediaType> mediaTypes, LabelEditorViewModel viewModel)
        {
            if (mediaTypes != null && !mediaTypes.IsEmpty())
            {
                foreach (var mediaType in mediaTypes)
                {
                    MediaType m = Session.Query<MediaType>().FirstOrDefault(x => x.Name.Equals(mediaType.Name));

                    if (m != null)
                    {
                        mediaType.Id = m.Id;
                        Session.Merge(mediaType);
                    }
                    else
                    {
                        mediaType.Id = null;
                        Session.Save(mediaType);

                        if (viewModel != null)
                        {
                            viewModel.MediaTypes.Add(mediaType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each printer type is matched by name. A match takes the stored Id and is merged over
        /// that row; a new name is inserted with a cleared Id and appended to the editor's list.
        /// </summary>
        private void UpdatePrinterTypes(List<PrinterType> printerTypes, LabelEditorViewModel viewModel)
        {
            if (printerTypes != null && !printerTypes.IsEmpty())
            {
                foreach (var printerType in printerTypes)
                {
                    PrinterType p = Session.Query<PrinterType>().FirstOrDefault(x => x.Name.Equals(printerType.Name));

                    if (p != null)
                    {
                        printerType.Id = p.Id;
                        Session.Merge(printerType);
                    }
                    else
                    {
                        printerType.Id = null;
                        Session.Save(printerType);

                        if (viewModel != null)
                        {
                            viewModel.PrinterTypes.Add(printerType);
                        }
                    }
                }
            }
        }
    }
}
