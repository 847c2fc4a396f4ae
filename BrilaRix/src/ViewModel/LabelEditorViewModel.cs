/*
 * Backs the label editor's landing and backstage screens: it filters the list of label formats,
 * keeps the favorite and recent lists, and opens or creates projects and documents.
 * FormatViewFilter decides which formats are visible, and PrinterTypeFilter then reads that
 * filtered view, so FormatsView must be refreshed before PrinterTypesView. Favorites and recent
 * formats are kept in two places: the menu collections on this view model and the saved
 * FavoriteFormatList and RecentFormatsList singletons. Every path that replaces the project goes
 * through a prompt about unsaved changes, then a confirmation, then ReInitProject.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.UI;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Utils;
using Messages = BrilaRix.Resources.Localization.Messages.Resources;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Serialization;
using log4net;
using Microsoft.VisualBasic;
using NHibernate;
using NHibernate.Linq;
using Simplexcel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BrilaRix.Runtime.Security;
using DevExpress.Xpf.Core;
using System.Collections.ObjectModel;
using System.IO.Compression;
using DevExpress.Xpf.LayoutControl;
using System.Runtime.Remoting.Contexts;
using BrilaRix.Runtime.Utils;
using System.Runtime.Remoting.Proxies;
using System.Printing;
using DevExpress.Data.Mask;
using Ionic.Zip;
using BrilaRix.Runtime.Collections;
using System.Collections;
using System.Windows;
using System.Security.Cryptography;
using static DevExpress.Xpf.CodeView.Extensions;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    [LicenseProvider(typeof(EsmLicenseProvider))]
    [POCOViewModel]
    public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter
    {
        /// <summary>
        /// DevExpress POCO view models override a virtual ServiceProperty getter so that it returns
        /// the service registered under this key; the null body is never what callers get.
        /// </summary>
        [ServiceProperty(Key = "OpenLegacyFileService")]
        protected virtual IDialogService OpenLegacyFileService { get { return null; } }

        public ICollectionView PrinterTypesView { get; set; }

        public ICollectionView FormatsView { get; set; }

        /// <summary>
        /// On a POCO view model a change to this property calls OnFormatFilterChanged, by the
        /// On&lt;Property&gt;Changed naming convention.
        /// </summary>
        public virtual FormatFilter FormatFilter { get; set; }

        public virtual ObservableCollection<Format> Formats { get; set; }

        public virtual Format SelectedFormat { get; set; }

        public virtual PrinterType SelectedPrinterType { get; set; }

        public virtual List<PrinterType> PrinterTypes { get; set; }

        public virtual string DocumentPrinterType { get; set; }

        public virtual List<MediaType> MediaTypes { get; set; }

        public ObservableCollection<RecentFormat> RecentFormats { get; set; }

        public RecentFilesList RecentFiles { get; set; }

        public virtual bool ProjectButtonEnabled { get; set; }

        public virtual bool DocumentButtonEnabled { get; set; }

        public virtual bool WizardProjectButtonEnabled { get; set; }

        public virtual bool WizardDocumentButtonEnabled { get; set; }

        private LegacyFileManager _legacyFileManager;
        private PanMarkFileManager _panMarkFileManager;
        private JSoftFileManager _jSoftFileManager;

        /// <summary>
        /// Grouped printer types for view.
        /// </summary>
        public virtual List<PrinterType> PrinterTypesGrouped
        {
            get
            {
                // The grouped list is built on the first read and then cached. Later changes to
                // PrinterTypes do not show here until the setter replaces or clears the cache.
                if (_printerTypesGrouped == null)
                {
                    List<PrinterType> minusColorWorks = PrinterTypes
                        .Where(x => x.PrinterGroup != "ColorWorks")
                        .ToList();

                    // This changes the shared PrinterType objects in place. For example, a type C
                    // with no group gets PrinterGroup "C", while types A and B in group "X" keep
                    // "X". Types in the ColorWorks group are left out before this step.
                    foreach (PrinterType p in minusColorWorks.Where(x => string.IsNullOrEmpty(x.PrinterGroup)))
                    {
                        p.PrinterGroup = p.Name;
                    }
                    _printerTypesGrouped = new List<PrinterType>();
                    _printerTypesGrouped.AddRange(minusColorWorks.Distinct(new PrinterTypeEqualityComparer()));
                }
                return _printerTypesGrouped;
            }
            set
            {
                _printerTypesGrouped = value;
            }
        }
        public virtual bool IsBackstageOpen { get; set; }

        /// <summary>
        /// Clear filter.
        /// </summary>
        public void ClearFilter()
        {
            // FormatFilter must not be null here, or this line throws. Clearing SelectedFormat
            // also drops any pending favorite or create action that uses the selection.
            FormatFilter.Text = null;
            FormatFilter.PrinterType = null;
            FormatFilter.MediaType = null;
            SelectedFormat = null;
        }

        public void OnFormatFilterChanged(FormatFilter oldValue)
        {
            // The format view is refreshed first because the printer type filter counts the
            // formats that are currently visible.
            FormatsView.Refresh();
            PrinterTypesView.Refresh();
        }

        public void FilterPropertyChanged(object source, PropertyChangedEventArgs filter)
        {
            // A text change can change which printer types still have a visible format, so both
            // views are refreshed. The other named properties refresh only the format list, and
            // any other property name is ignored.
            if (filter.PropertyName.Equals("Text"))
            {
                FormatsView.Refresh();
                PrinterTypesView.Refresh();
            }
            else if (filter.PropertyName.Equals("PrinterType") || filter.PropertyName.Equals("MediaType") || filter.PropertyName.Equals("ShowFormatOptions"))
            {
                FormatsView.Refresh();
            }
        }

        private bool PrinterTypeFilter(object item)
        {
            if (FormatFilter == null || string.IsNullOrEmpty(FormatFilter.Text)) return true;
            // When there is search text, a printer type stays visible only if at least one format
            // left in the filtered FormatsView uses it. Enumerating the view yields only the items
            // that passed FormatViewFilter.
            return ((IEnumerable)FormatsView).Cast<Format>().FirstOrDefault(x => x.PrinterType.Equals(item)) != null;
        }

        private bool FormatViewFilter(object item)
        {
            if (FormatFilter == null)
            {
                return true;
            }

            // The cast throws if the view holds anything other than a Format. A null item falls
            // through and returns false.
            Format format = (Format)item;

            if (format != null)
            {
                var searchText = FormatFilter.Text;

                // With no text, no printer group and no media type, only the template or format
                // choice decides.
                if (string.IsNullOrEmpty(searchText) && FormatFilter.GroupPrinterTypes == null && FormatFilter.MediaType == null)
                {
                    return IsEligibleToShow(format.Template, FormatFilter.ShowFormatOptions);
                }

                string filter;
                // With no text but a group or media type set, this block always returns. So the
                // search pattern below is built only when searchText has text.
                if (string.IsNullOrEmpty(searchText))
                {
                    if (FormatFilter.GroupPrinterTypes != null || FormatFilter.MediaType != null)
                    {
                        var isPrinterTypeOk = FormatFilter.GroupPrinterTypes == null || FormatFilter.GroupPrinterTypes.Contains(format.PrinterType.Name);
                        var isMediaTypeOk = FormatFilter.MediaType == null || format.MediaType.Equals(FormatFilter.MediaType);
                        return isPrinterTypeOk && isMediaTypeOk && IsEligibleToShow(format.Template, FormatFilter.ShowFormatOptions);
                    }
                }
                // Matching ignores case, and a hit in the name, description or part name is
                // enough. If the escaped text is ship, the pattern is *ship*, so "Shipping Label"
                // matches. After a text match, the printer group, the media type and the template
                // choice must all pass as well.
                filter = BuildSearchFilter(searchText.ToLower());
                if (Microsoft.VisualBasic.CompilerServices.Operators.LikeString(format.Name.ToLower(), filter, CompareMethod.Text)
                    || (format.Description != null && Microsoft.VisualBasic.CompilerServices.Operators.LikeString(format.Description.ToLower(), filter, CompareMethod.Text))
                    || (format.PartName != null && Microsoft.VisualBasic.CompilerServices.Operators.LikeString(format.PartName.ToLower(), filter, CompareMethod.Text)))
                {
                    if (FormatFilter.GroupPrinterTypes == null || FormatFilter.GroupPrinterTypes.Contains(format.PrinterType.Name))
                    {
                        if (FormatFilter.MediaType == null || format.MediaType.Equals(FormatFilter.MediaType))
                        {
                            return IsEligibleToShow(format.Template, FormatFilter.ShowFormatOptions);
                        }
                    }
                }
            }

            return false;
        }

        public static bool IsEligibleToShow(bool isTemplate, ShowFormatOptions showFormatOptions)
        {
            // All accepts everything, Templates accepts only templates, and Formats accepts only
            // non-templates. Any other option value hides the format.
            if (showFormatOptions.Equals(ShowFormatOptions.All)) return true;
            if (showFormatOptions.Equals(ShowFormatOptions.Templates) && isTemplate) return true;
            if (showFormatOptions.Equals(ShowFormatOptions.Formats) && !isTemplate) return true;
            return false;
        }

        private string BuildSearchFilter(string text)
        {
            // The text is escaped so that characters that are special to Like are matched
            // literally. Then wildcards make the match a "contains" search.
            text = CommonUtils.Util.EscapeLikePattern(text.ToLower()) + "*";
            // A second leading star is not added when the escaped text already starts with one.
            // Empty text gives "*", which matches everything.
            return text.StartsWith("*") ? text : "*" + text;
        }

        public void AddToFavorites()
        {
            // With no format selected there is nothing to add.
            if (SelectedFormat == null)
            {
                return;
            }
            AddToFavorites(SelectedFormat.Name, SelectedFormat.PrinterType.Name);
        }

        /// <summary>
        /// Add to the favorites.
        /// </summary>
        private void AddToFavorites(string formatName, string printerName)
        {
            // Saved entries with the same format name, for the same printer type or with no
            // printer type, are removed first, so adding the format again replaces the entry
            // instead of saving a duplicate.
            var itemsToRemove = FavoriteFormatList.Instance
                .Where(x => x.FormatName.Equals(formatName)
                    && (string.IsNullOrEmpty(x.PrinterTypeName) || x.PrinterTypeName.Equals(printerName))).ToList();

            if (itemsToRemove.Any())
            {
                FavoriteFormatList.Instance.RemoveRange(itemsToRemove);
            }

            // First throws if no format has this name and printer type, so the favorite is built
            // only from a format that exists.
            Format format = Session.Query<Format>().First(f => f.Name.Equals(formatName) && f.PrinterType.Name.Equals(printerName));

            FavoriteFormat favorite = new FavoriteFormat
            {
                FormatName = format.Name,
                PrinterTypeName = format.PrinterType.Name,
                IsTemplate = format.Template
            };

            // The menu collections compare only by format name. For example, if "Box" is already a
            // favorite for printer P1 and is then added for P2, the P1 entry is kept, the menu
            // still shows a single "Box", and a P2 entry is saved.
            var equalityComparer = new FavoritesEqualityComparer<FavoriteFormat>((f1, f2) => f1.FormatName.Equals(f2.FormatName));
            if (format != null)
            {
                if (favorite.IsTemplate)
                {
                    if (!FavoriteTemplates.Contains(favorite, equalityComparer)) FavoriteTemplates.Add(favorite);
                }
                else
                {
                    if (!FavoriteFormats.Contains(favorite, equalityComparer)) FavoriteFormats.Add(favorite);
                }
                FavoriteFormatList.Instance.Add(favorite);
                FavoriteFormatList.Instance.Save();
            }
        }

        public void RemoveFromMenuFavorites(FavoriteFormat favoriteFormat)
        {
            // A null argument is ignored. Otherwise the entry leaves the menu collection chosen by
            // IsTemplate and the saved list, and the list is then saved.
            if (favoriteFormat != null)
            {
                if (favoriteFormat.IsTemplate)
                {
                    FavoriteTemplates.Remove(favoriteFormat);
                }
                else
                {
                    FavoriteFormats.Remove(favoriteFormat);
                }
                FavoriteFormatList.Instance.Remove(favoriteFormat);
                FavoriteFormatList.Instance.Save();
            }
        }

        public void RemoveAllFromMenuFavorites(FavoriteFormat favoriteFormat)
        {
            // The argument only chooses which group to clear: templates or formats.
            if (favoriteFormat != null)
            {
                if (favoriteFormat.IsTemplate)
                {
                    // The saved list removes the group's items before the menu collection is
                    // cleared. Clearing first would leave nothing to remove from the saved list.
                    FavoriteFormatList.Instance.RemoveRange(FavoriteTemplates);
                    FavoriteTemplates.Clear();
                }
                else
                {
                    FavoriteFormatList.Instance.RemoveRange(FavoriteFormats);
                    FavoriteFormats.Clear();
                }
                FavoriteFormatList.Instance.Save();
            }
        }

        /// <summary>
        /// With or without a printer type, a missing format gives null, which TryToCreateProject
        /// reports to the user.
        /// </summary>
        protected Format RetriveFormateByFormatNameAndPrinterTypeName(string formatName, string printerTypeName)
        {
            // An empty printer type name matches the first format with the given name, whatever
            // its printer type.
            if (string.IsNullOrEmpty(printerTypeName))
            {
                return Session.Query<Format>().FirstOrDefault(x => x.Name.Equals(formatName));
            }
            return Session.Query<Format>().FirstOrDefault(x => x.Name.Equals(formatName) && x.PrinterType.Name.Equals(printerTypeName));
        }

        public void NavBar(object item)
        {
            // Favorites and recent formats both resolve to a format and start a new project. Items
            // of any other unlisted type are ignored.
            if (item is FavoriteFormat)
            {
                FavoriteFormat favoriteFormat = (FavoriteFormat)item;
                var format = RetriveFormateByFormatNameAndPrinterTypeName(favoriteFormat.FormatName, favoriteFormat.PrinterTypeName);
                TryToCreateProject(format, favoriteFormat.FormatName, favoriteFormat.PrinterTypeName);
            }
            else if (item is RecentFormat)
            {
                var recentFormat = (RecentFormat)item;
                var format = RetriveFormateByFormatNameAndPrinterTypeName(recentFormat.FormatName, recentFormat.PrinterTypeName);
                TryToCreateProject(format, recentFormat.FormatName, recentFormat.PrinterTypeName);
            }
            else if (item is RecentFile)
            {
                // The user can save first or discard, and then the recent file is opened. Closing
                // the dialog without a choice, or a save that did not happen, keeps the current work.
                if (EditorState.IsDirty)
                {
                    var msg = Messages.DiscardUnsavedChanges;

                    var result = CustomMessageBoxView.ShowDialog(new List<UICommand>() { saveCommand, donotSaveCommand }, "",
                            ViewModelSource.Create(() => new CustomMessageBoxViewModel(msg)));
                    if (result == saveCommand)
                    {
                        // The synchronous save overload is used here. A save that fails or is
                        // cancelled stops the recent file from opening.
                        if (!SaveProject(false))
                            return;
                    }
                    else if (result != donotSaveCommand)
                    {
                        return;
                    }
                }

                var recentFile = (RecentFile)item;
                // A recent file that no longer exists on disk is skipped without a message.
                if (new FileInfo(recentFile.FullPath).Exists)
                {
                    try
                    {
                        Project = OpenProject(recentFile.FullPath);

                        ReInitProject();

                        IsBackstageOpen = false;
                    }
                    catch (Exception e)
                    {
                        // A file that fails to open or initialise is reported, and the backstage
                        // stays open.
                        MessageBoxService.Show(e.Message, "Error", MessageBoxButton.OK);
                    }
                }
            }
        }

        protected void TryToCreateProject(Format format, string formatName, string printerName)
        {
            if (format != null)
            {
                CreateProject(format);
            }
            else
            {
                // The message names the missing item as format and printer type joined by a
                // hyphen, such as "Box-P1", or "Box-" when the entry has no printer type.
                MessageBoxService.Show(string.Format(Messages.FormatNotFound, formatName + "-" + printerName), Controls.CreateProject, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        /// <summary>
        /// NewProject uses this to close the current project before replacing it.
        /// </summary>
        private readonly FileManager _fileManager;

        public const int RefreshSleepInterval = 1000;

        private readonly PrintFileUtil PrintFileUtil;

        /// <summary>
        /// Create a new project or a new document.
        /// </summary>
        public void ShowLandingWizards(string context)
        {
            // The wizard runs as a modal dialog. Nothing happens unless the user finished it.
            WizardViewModel viewModel = ViewModelSource.Create(() => new WizardViewModel());
            string title = Controls.WizardLabelFormatSelection;

            WizardDialogService.ShowDialog(null, title, viewModel);
           
            if (viewModel.FinishClicked)
            {
                // The wizard result is looked up by format name only. The context string chooses
                // between replacing the project and adding a document to the editor. A format that
                // no longer exists is reported, as the landing page does.
                Format format = Session.Query<Format>().Include("PrinterType").FirstOrDefault(f => f.Name.Equals(viewModel.SelectedFormat.FormatName));
                if (format == null)
                {
                    MessageBoxService.Show(string.Format(Messages.FormatNotFound, viewModel.SelectedFormat.FormatName), Controls.CreateProject, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // A context other than "project" or "document" does nothing after the lookup.
                if ("project".Equals(context))
                {
                    CreateProject(format, viewModel);
                }
                else if ("document".Equals(context))
                {
                    // Adding a document gives no prompt about unsaved changes. The new document
                    // joins the current project instead of replacing it.
                    Document document = format.Template ? CreateDocumentFromTemplate(format) : GenerateEmptyDocument(format);
                    viewModel.NormalizeDocument(document);
                    AddDocumentToEditor(document, false);
                    IsBackstageOpen = false;
                }
            }
        }

        /// <summary>
        /// Create a new project.
        /// </summary>
        public virtual void CreateProject()
        {
            // Without a selected format this does nothing.
            if (SelectedFormat != null)
            {
                CreateProject(SelectedFormat);
            }
        }

        /// <summary>
        /// Add document to the existing project.
        /// </summary>
        public virtual void AddDocumentToProject()
        {
            if (SelectedFormat != null)
            {
                // The selected format goes into the open project as another document, and the
                // backstage is closed.
                AddDocument(SelectedFormat);
                IsBackstageOpen = false;
            }
        }

        /// <summary>
        /// Creates a new project.
        /// </summary>
        private void CreateProject(Format format, WizardViewModel wizardViewModel = null)
        {
            // The same choice is offered as when a recent file is opened, but the save here uses a
            // callback. The new project is created only when that callback reports a successful
            // save. Closing the dialog without a choice creates nothing.
            if (EditorState.IsDirty)
            {
                var msg = Messages.DiscardUnsavedChanges;

                var result = CustomMessageBoxView.ShowDialog(new List<UICommand>() { saveCommand, donotSaveCommand }, "",
                        ViewModelSource.Create(() => new CustomMessageBoxViewModel(msg)));
                if (result == saveCommand)
                {
                    SaveProject(false, (saved) =>
                    {
                        if (saved)
                        {
                            NewProject(format, wizardViewModel);
                        }
                    });
                }
                else if (result == donotSaveCommand)
                {
                    NewProject(format, wizardViewModel);
                }
            }
            else
            {
                NewProject(format, wizardViewModel);
            }
        }

        private void NewProject(Format format, WizardViewModel wizardViewModel)
        {
            var message = string.Format(Messages.CreateNewProject, format.Name);
            // Answering No leaves the current project open and unchanged.
            var result = MessageBoxService.Show(message, Controls.CreateProject, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

            if (result == MessageBoxResult.Yes)
            {
                _fileManager.CloseProject(Project);

                // The format is looked up again by name and printer type name, so it comes from
                // this session. First throws if it has been deleted since it was shown.
                format = Session.Query<Format>().Include("PrinterType").First(f => f.Name.Equals(format.Name) && f.PrinterType.Name.Equals(format.PrinterType.Name));

                // Evicting the format and then getting it by id makes the session load a fresh
                // copy from the database instead of returning the instance it already tracks.
                Session.Evict(format);
                format = Session.Get<Format>(format.Id);

                Document document = format.Template ? CreateDocumentFromTemplate(format) : GenerateEmptyDocument(format);

                if (wizardViewModel != null)
                {
                    EditorState.IsDirty = wizardViewModel.NormalizeDocument(document);
                }

                // The new project starts with exactly one document, as ReInitProject requires.
                Project = new Project { Documents = new List<Document>() { document } };

                ReInitProject();

                AppManager.Instance.ProjectName = Controls.NewProject;

                IsBackstageOpen = false;

                // A recent-format entry is added only when no entry with a printer type already
                // has this format name. Using the same format under another printer type adds
                // nothing.
                if (RecentFormatsList.Instance.Where(f => !string.IsNullOrEmpty(f.PrinterTypeName)).FirstOrDefault(f => f.FormatName.Equals(format.Name)) == null)
                {
                    if (RecentFormatsList.Instance.Where(f => !string.IsNullOrEmpty(f.PrinterTypeName)).FirstOrDefault(x => x.FormatName.Equals(format.Name)) == null)
                    {
                        RecentFormat recentFormat = new RecentFormat
                        {
                            FormatName = format.Name,
                            PrinterTypeName = format.PrinterType.Name
                        };

                        RecentFormatsList.Instance.Add(recentFormat);
                        RecentFormatsList.Instance.Save();
                    }
                }
            }
        }

        private void ReInitProject()
        {
            // The project must have at least one document, because the First calls below throw
            // otherwise. Every path that replaces Project calls this afterwards.
            CheckForMissingFonts(Project, MessageBoxService);

            SelectedDocument = Project.Documents.First();

            InProjectDocuments.Clear();

            InProjectDocuments.AddRange(Project.Documents);

            SelectedDocument = Project.Documents.First();

            // The freshly loaded or created project starts clean, whatever was set before.
            EditorState.IsDirty = false;

            ListEnabled = true;
            EditorState.IsBusy = !ListEnabled;

            RotateView(SelectedDocument.Format.RotationAngle);
            // A project with a non-empty password starts locked.
            ProjectProtectionState = new ProtectionState { IsLocked = !string.IsNullOrEmpty(Project.Password) };
        }

        public void ClearItem(object item)
        {
            if (item is RecentFile)
            {
                // Each removal is saved at once.
                RecentFiles.Remove((RecentFile)item);
                RecentFiles.Save();
            }
            else if (item is RecentFormat)
            {
                RecentFormat recent = (RecentFormat)item;
                // A recent format is removed both from the collection shown in the view and from
                // the saved singleton list.
                RecentFormats.Remove(recent);
                RecentFormatsList.Instance.Remove(recent);
                RecentFormatsList.Instance.Save();
            }
            else if (item is FavoriteFormat)
            {
                FavoriteFormat favorite = (FavoriteFormat)item;
                RemoveFromMenuFavorites(favorite);
            }
        }

        /// <summary>
        /// The item passed in only chooses which list is emptied: recent files, recent formats or
        /// one favorite group.
        /// </summary>
        public void ClearList(object item)
        {
            if (item is RecentFile)
            {
                RecentFiles.Clear();
                RecentFiles.Save();
            }
            else if (item is RecentFormat)
            {
                RecentFormatsList.Instance.Clear();
                RecentFormats.Clear();
                RecentFormatsList.Instance.Save();
            }
            else if (item is FavoriteFormat)
            {
                FavoriteFormat favorite = (FavoriteFormat)item;
                RemoveAllFromMenuFavorites(favorite);
            }
        }

        public void PrinterTypesLostFocus()
        {
            Console.WriteLine();
            // Leaving the printer type list clears its selection.
            SelectedPrinterType = null;
        }

        private readonly DevExpress.Mvvm.UICommand closeCommand;

        /// <summary>
        /// Both font lists are loaded once, when the view model is created.
        /// </summary>
        public List<string> _regularFonts = FontMapping.GetRegularFonts();
        public List<string> _embosserFonts = FontMapping.GetEmbosserFonts();

        private DXWindow userGuideWindow;

        protected BrilaRix.PrintDoc.FormatUtils FormatUtils;
        protected BrilaRix.PrintDoc.PrinterUtil PrinterUtil;

        /// <summary>
        /// Null means PrinterTypesGrouped rebuilds its list on the next read.
        /// </summary>
        private List<PrinterType> _printerTypesGrouped; 

        private ObservableCollection<string> _availableFonts;

        private readonly PrintOffset _printOffset;

        private bool IsShowTwoSidedPrintPreferencesDialog = false;

        /// <summary>
        /// The dialog result is compared by reference with these command objects to tell a save
        /// choice from a discard choice.
        /// </summary>
        private readonly DevExpress.Mvvm.UICommand saveCommand;
        private readonly DevExpress.Mvvm.UICommand donotSaveCommand;
        private readonly DevExpress.Mvvm.UICommand okCommand;
        private readonly DevExpress.Mvvm.UICommand cancelCommand;

        private readonly BrilaRixSerializer brilaRixSerializer = new BrilaRixSerializer();
        private DXWindow overflowWindow;
    }
}
