/*
 * Backs the start page from which projects are created or opened. The constructor opens one
 * NHibernate session and loads printer types, media types and formats through it. The formats
 * appear through a filtered collection view that is driven by a FormatFilter. The favorite and
 * recent lists are kept in step with shared singleton lists and saved after each change. Wizard
 * results, nav bar items, file dialogs and navigation parameters each become a Project, which is
 * handed to the editor view by navigation. Dispose releases the session and the event
 * subscriptions that the constructor set up.
 */
namespace BrilaRix.ViewModel {
  using DevExpress.Mvvm;
  using DevExpress.Mvvm.DataAnnotations;
  using DevExpress.Mvvm.Native;
  using DevExpress.Mvvm.POCO;
  using DevExpress.Xpf.Core;
  using DevExpress.Xpf.CodeView;
  using BrilaRix.CommonUtils;
  using BrilaRix.Model;
  using BrilaRix.Model.EventBus;
  using BrilaRix.Model.UI;
  using BrilaRix.PrintDoc.Utils;
  using BrilaRix.Properties;
  using BrilaRix.Runtime;
  using log4net;
  using Microsoft.VisualBasic;
  using Microsoft.VisualBasic.CompilerServices;
  using Microsoft.Win32;
  using NHibernate;
  using NHibernate.Linq;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Data.Entity;
  using System.IO;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Input;
  using TinyIoC;
  using TinyMessenger;
  using Settings = BrilaRix.Properties.Settings;
  using BrilaRix.View;

  [POCOViewModel]
  public class LandingPageViewModel : BaseViewModel, ISupportNavigation, ISupportParameter, IDisposable {
    /// <summary>
    /// Wraps Formats with FormatViewFilter as its predicate and is refreshed whenever a relevant
    /// filter property changes.
    /// </summary>
    public ICollectionView FormatsView { get; set; }
    /// <summary>
    /// As a virtual POCO property, replacing the instance calls OnFormatFilterChanged.
    /// </summary>
    public virtual FormatFilter FormatFilter { get; set; }
    public virtual String Name { get; set; }
    public virtual ObservableCollection<Format> Formats { get; set; }
    public virtual Format SelectedFormat { get; set; }
    public virtual PrinterType SelectedPrinterType { get; set; }
    public virtual List<PrinterType> PrinterTypes { get; set; }

    /// <summary>
    /// Cache for PrinterTypesGrouped, filled on first read and not rebuilt when PrinterTypes is
    /// later reassigned.
    /// </summary>
    private List<PrinterType> _printerTypesGrouped;
    public virtual List<PrinterType> PrinterTypesGrouped {
      get {
        if (_printerTypesGrouped == null) {
          // Printer types in one named group are left out. Types with a null or empty group pass
          // this test.
          var printerTypeOther = PrinterTypes.Where(x => x.PrinterGroup != "ColorWorks").ToList();

          // This writes to the loaded entity objects. For example, a type named X with an empty
          // group gets the group X, so each ungrouped type forms its own group.
          foreach (var printer in printerTypeOther.Where(x => string.IsNullOrEmpty(x.PrinterGroup))) {
            printer.PrinterGroup = printer.Name;
          }

          _printerTypesGrouped = new List<PrinterType>();
          // Distinct keeps the first of the items that PrinterTypeEqualityComparer treats as
          // equal.
          _printerTypesGrouped.AddRange(printerTypeOther.Distinct(new PrinterTypeEqualityComparer()));
        }
        return _printerTypesGrouped;
      }
      set {
        _printerTypesGrouped = value;
      }
    }
    public virtual List<MediaType> MediaTypes { get; set; }
    public virtual bool ProjectButtonEnabled { get; set; }
    public virtual bool DocumentButtonEnabled { get; set; }
    public virtual bool WizardProjectButtonEnabled { get; set; }
    public virtual bool WizardDocumentButtonEnabled { get; set; }
    public String CurrentLanguage { get; set; }

    /// <summary>
    /// Under the POCO view model, the generated subclass overrides these null bodies and resolves
    /// each service by its key from the view's registered services.
    /// </summary>
    [ServiceProperty(Key = "WizardDialogService")]
    protected virtual IDialogService WizardDialogService => null;

    [ServiceProperty(Key = "OptionsDialogService")]
    protected virtual IDialogService OptionsDialogService => null;

    [ServiceProperty(Key = "SettingsService")]
    protected virtual IDialogService SettingsService => null;

    [ServiceProperty(Key = "OpenLegacyFileService")]
    protected virtual IDialogService OpenLegacyFileService => null;

    [ServiceProperty(Key = "UserGuideDialogService")]
    public virtual IDialogService UserGuideDialogService => null;

    [ServiceProperty(Key = "AboutDialogService")]
    public virtual IDialogService AboutDialogService => null;

    public ObservableCollection<RecentFormat> RecentFormats { get; set; }
    public ObservableCollection<FavoriteFormat> FavoriteFormats { get; set; }
    public ObservableCollection<FavoriteFormat> FavoriteTemplates { get; set; }
    public RecentFilesList RecentFiles { get; set; }
    /// <summary>
    /// Opened in the constructor and used by every query here. It stays null in design mode and is
    /// disposed and cleared in Dispose.
    /// </summary>
    private ISession Session { get; set; }
    FileManager _fileManager;
    LegacyFileManager _legacyFileManager;
    PanMarkFileManager _panmarkFileManager;
    JSoftFileManager _jSoftFileManager;
    DXWindow userGuideWindow;
    private static readonly ILog log = LogManager.GetLogger("LegacyFileManager");

    public LandingPageViewModel() {

      _fileManager = FileManager.Instance;
      _legacyFileManager = LegacyFileManager.Instance;
      _panmarkFileManager = PanMarkFileManager.Instance;
      _jSoftFileManager = JSoftFileManager.Instance;

      // The three commands are built once. saveCommand's command does nothing: OpenOptionsDialog
      // compares the dialog result against this instance by reference to detect Save.
      closeCommand = new UICommand { Id = MessageBoxResult.Cancel, Caption = BrilaRix.Resources.Localization.Controls.Resources.Close, IsCancel = true, IsDefault = false };
      saveCommand = new UICommand { Caption = BrilaRix.Resources.Localization.Controls.Resources.Save, IsCancel = false, IsDefault = true, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => { }, x => true) };
      cancelCommand = new UICommand { Id = MessageBoxResult.Cancel, Caption = BrilaRix.Resources.Localization.Controls.Resources.Cancel, IsCancel = true, IsDefault = false };

      // In design mode nothing is loaded, so the collections, FormatsView and FormatFilter stay
      // null.
      if (!this.IsInDesignMode()) {
        Session = DbSessionProvider.Instance.OpenSession();
        PrinterTypes = Session.Query<PrinterType>().ToList();
        MediaTypes = Session.Query<MediaType>().ToList();
        Formats = new ObservableCollection<Format>(Session.Query<Format>().OrderBy(x => x.Name));
        RecentFormats = RecentFormatsList.Instance;
        RecentFiles = RecentFilesList.Load();
        // The shared favorites are split by IsTemplate. The handler subscribed next keeps both
        // halves in step with later changes to the shared list.
        FavoriteFormats = new ObservableCollection<FavoriteFormat>(FavoriteFormatList.Instance.Where(f => { return f.IsTemplate == false; }));
        FavoriteTemplates = new ObservableCollection<FavoriteFormat>(FavoriteFormatList.Instance.Where(f => { return f.IsTemplate == true; }));
        FavoriteFormatList.Instance.CollectionChanged += FavoriteFormatsCollectionChanged;
        // The view is built before FormatFilter is assigned. FormatViewFilter returns true for
        // every item while FormatFilter is null.
        FormatsView = new ListCollectionView(Formats) { Filter = FormatViewFilter };
        FormatFilter = new FormatFilter();
        FormatFilter.ShowFormatOptions = ShowFormatOptions.All;
        // Only this instance is subscribed. A FormatFilter assigned later does not get
        // FilterPropertyChanged.
        FormatFilter.PropertyChanged += FilterPropertyChanged;
        ProjectButtonEnabled = true;
        DocumentButtonEnabled = false;
        WizardProjectButtonEnabled = true;
        WizardDocumentButtonEnabled = false;
        CurrentLanguage = RegistryManager.Instance.GetValue(RegistryManager.LANGUAGE);
      }
    }

    /// <summary>
    /// Mirrors the shared favorites list into the two side collections, picking the side by
    /// IsTemplate. OldItems is checked first, so when both are set (as on Replace) only the
    /// removals are applied. On Reset both are null and nothing changes here.
    /// </summary>
    void FavoriteFormatsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {

      if (e.OldItems != null) {
        foreach (FavoriteFormat f in e.OldItems) {
          if (f.IsTemplate) {
            this.FavoriteTemplates.Remove(f);
          }
          else {
            this.FavoriteFormats.Remove(f);
          }
        }
      }
      else {
        if (e.NewItems != null) {
          foreach (FavoriteFormat f in e.NewItems) {
            if (f.IsTemplate) {
              this.FavoriteTemplates.Add(f);
            }
            else {
              this.FavoriteFormats.Add(f);
            }
          }
        }
      }
    }
    /// <summary>
    /// The finalizer reuses Dispose. The Session check there makes a second call do nothing.
    /// </summary>
    ~LandingPageViewModel() {
      Dispose();
    }

    /// <summary>
    /// Unsubscribes from the shared favorites list so that singleton stops referencing this
    /// instance, drops the loaded data and closes the session. Design-mode instances have no
    /// session and skip everything.
    /// </summary>
    public void Dispose() {
      if (Session != null) {
        FavoriteFormatList.Instance.CollectionChanged -= FavoriteFormatsCollectionChanged;
        Formats = null;
        MediaTypes = null;
        PrinterTypes = null;
        FormatFilter.PropertyChanged -= FilterPropertyChanged;
        RecentFormats = null;
        RecentFiles = null;
        FavoriteFormats = null;
        FavoriteTemplates = null;
        FormatsView = null;
        FormatFilter = null;
        CurrentLanguage = null;
        Session.Dispose();
        Session = null;
      }
    }

    /// <summary>
    /// Shows the wizard modally. Only when Finish was clicked and the context is "project" is the
    /// chosen format looked up and passed to CreateProject together with the wizard model, so the
    /// new document is normalized. Any other context does nothing after the dialog closes.
    /// </summary>
    public void ShowLandingWizards(string context) {
      var viewModel = ViewModelSource.Create(() => new WizardViewModel());
      var title = BrilaRix.Resources.Localization.Controls.Resources.WizardLabelFormatSelection;
      var dialogService = WizardDialogService;
      dialogService.ShowDialog(null, title, viewModel);

      if (viewModel.FinishClicked) {
        if ("project".Equals(context)) {
          var formatName = viewModel.SelectedFormat.FormatName;
          // PrinterType is requested along with the format, and the first format whose name equals
          // the wizard's choice is used.
          var format = Session.Query<Format>().Include("PrinterType").FirstOrDefault(f => f.Name.Equals(formatName));
          if (format == null) {
            String message = string.Format(BrilaRix.Resources.Localization.Messages.Resources.FormatNotFound, formatName);
            MessageBoxService.Show(message, BrilaRix.Resources.Localization.Controls.Resources.CreateProject, MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
          }
          this.CreateProject(format, viewModel);
        }
      }
    }

    /// <summary>
    /// Resets the text, printer type and media type. ShowFormatOptions and GroupPrinterTypes keep
    /// their values.
    /// </summary>
    public void ClearFilter() {
      FormatFilter.Text = null;
      FormatFilter.PrinterType = null;
      FormatFilter.MediaType = null;
    }


    /// <summary>
    /// CurrentLanguage is not updated here and still holds the value read at construction. Only the
    /// change notification is raised.
    /// </summary>
    public void ChangeLanguage(string key) {
      this.PerformLanguageChanging(key);
      this.RaisePropertyChanged(x => x.CurrentLanguage);
    }

    /// <summary>
    /// Compares the requested key with the language stored in the registry. If they match, nothing
    /// happens. Otherwise the key is stored, and the restart notice is shown in the current UI
    /// language and again in the new language.
    /// </summary>
    public void PerformLanguageChanging(string key) {

      String newLanguage;
      String currentLanguage;

      log.Debug("Method: 'Void PerformLanguageChanging(String)'. Line: ~291. PerformLanguageChanging Key: " + key);

      newLanguage = key;
      currentLanguage = RegistryManager.Instance.GetValue(RegistryManager.LANGUAGE);

      log.Debug("Method: 'Void PerformLanguageChanging(String)'. Line: ~294. PerformLanguageChanging currentLanguage: " + currentLanguage);

      // The stored language comes from the registry, not CurrentLanguage; it is null until one
      // is written.
      if (!string.Equals(currentLanguage, newLanguage)) {
        RegistryManager.Instance.SetValue(RegistryManager.LANGUAGE, newLanguage);
        MessageBoxService.Show(BrilaRix.Resources.Localization.Messages.Resources.RestartApplicationForNewLanguageConfiguration + "\n" + LocaleUtil.Instance().GetLocalizedMessage(newLanguage, "RestartApplicationForNewLanguageConfiguration"),
                                BrilaRix.Resources.Localization.Controls.Resources.Settings,
                                MessageBoxButton.OK);
      }
    }

    /// <summary>
    /// Replacing the filter only refreshes the view. It does not move the PropertyChanged
    /// subscription to the new instance.
    /// </summary>
    public void OnFormatFilterChanged(FormatFilter oldValue) {
      if (FormatsView != null) {
        FormatsView.Refresh();
      }
    }

    /// <summary>
    /// Both branches refresh the same way. A change to any other property, including
    /// GroupPrinterTypes, refreshes nothing here.
    /// </summary>
    public void FilterPropertyChanged(Object source, PropertyChangedEventArgs filter) {
      if (filter.PropertyName.Equals("Text")) {
        FormatsView.Refresh();
      }
      else
        if (filter.PropertyName.Equals("PrinterType") || filter.PropertyName.Equals("MediaType") || filter.PropertyName.Equals("ShowFormatOptions")) {
        FormatsView.Refresh();
      }
    }

    /// <summary>
    /// Enumerating FormatsView yields only the formats that currently pass the filter. With search
    /// text, a printer type is kept only if one of those visible formats uses it. Without text,
    /// every type passes.
    /// </summary>
    bool PrinterTypeFilter(object item) {
      if (FormatFilter == null || string.IsNullOrEmpty(FormatFilter.Text)) {
        return true;
      }
      return FormatsView.Cast<Format>().FirstOrDefault(x => x.PrinterType.Equals(item)) != null;
    }

    /// <summary>
    /// Decides whether a format is listed. The filter matches on GroupPrinterTypes (by printer type
    /// name) and MediaType, not on FormatFilter.PrinterType. Every path that keeps an item also
    /// needs IsEligibleToShow to agree.
    /// </summary>
    bool FormatViewFilter(object item) {

      if (FormatFilter == null) {
        return true;
      }
      // An item that is not a Format throws InvalidCastException. A null item skips the checks and
      // returns false.
      var f = (Format)item;

      if (f != null) {

        var text = FormatFilter.Text;

        // With no text, no printer groups and no media type, only the format-versus-template
        // option applies.
        if (string.IsNullOrEmpty(text) && FormatFilter.GroupPrinterTypes == null && FormatFilter.MediaType == null) {
          return IsEligibleToShow(f.Template, FormatFilter.ShowFormatOptions);
        }

        // Because the all-empty case returned above, the inner test always holds when text is
        // empty. So the search below only runs with non-empty text.
        if (string.IsNullOrEmpty(text)) {

          if (FormatFilter.GroupPrinterTypes != null || FormatFilter.MediaType != null) {
            // For example, with GroupPrinterTypes holding "A" and "B" and no media type, a format
            // whose printer type name is "B" is kept if its template flag is eligible.
            bool printerTypeMatches = FormatFilter.GroupPrinterTypes == null || FormatFilter.GroupPrinterTypes.Contains(f.PrinterType.Name);
            bool mediaTypeMatches = FormatFilter.MediaType == null || f.MediaType.Equals(FormatFilter.MediaType);
            return printerTypeMatches && mediaTypeMatches && IsEligibleToShow(f.Template, FormatFilter.ShowFormatOptions);
          }
        }

        // The search text is matched as a substring against name, description or part name,
        // ignoring case. For example, "abc" becomes the pattern "*abc*". Like-pattern characters
        // typed by the user, such as ?, # and [, are matched as themselves.
        var filter = BuildSearchFilter(text.ToLower());
        // Name, description and part name are tried in turn, and a match on any one of them is
        // enough. The printer group and media checks then still apply.
        if (Operators.LikeString(f.Name.ToLower(), filter, CompareMethod.Text) ||
            (f.Description != null && Operators.LikeString(f.Description.ToLower(), filter, CompareMethod.Text)) ||
            (f.PartName != null && Operators.LikeString(f.PartName.ToLower(), filter, CompareMethod.Text))) {
          if (FormatFilter.GroupPrinterTypes == null || FormatFilter.GroupPrinterTypes.Contains(f.PrinterType.Name)) {
            if (FormatFilter.MediaType == null || f.MediaType.Equals(FormatFilter.MediaType)) {
              return IsEligibleToShow(f.Template, FormatFilter.ShowFormatOptions);
            }
          }
        }
      }
      // Reached when no search field matched, or when a matched format failed the printer or media
      // test.
      return false;
    }

    /// <summary>
    /// Works as a small truth table. All accepts everything, Templates accepts only templates, and
    /// Formats accepts only non-templates. Any other option value yields false.
    /// </summary>
    public static Boolean IsEligibleToShow(Boolean isTemplate, ShowFormatOptions showFormatOptions) {

      if (showFormatOptions.Equals(ShowFormatOptions.All)) {
        return true;
      }

      if (showFormatOptions.Equals(ShowFormatOptions.Templates) && isTemplate) {
        return true;
      }
      if (showFormatOptions.Equals(ShowFormatOptions.Formats) && !isTemplate) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Escapes the text, appends "*", and adds a leading "*" only when the escaped text does not
    /// already start with one, so the pattern is never doubled at the front.
    /// </summary>
    String BuildSearchFilter(String text) {
      text = CommonUtils.Util.EscapeLikePattern(text.ToLower()) + "*";
      if (!text.StartsWith("*")) {
        return "*" + text;
      }
      return text;
    }

    /// <summary>
    /// First requires the selected format's name and printer type name to match a stored format.
    /// Adding to the shared list makes FavoriteFormatsCollectionChanged add it to the matching side
    /// collection, and the list is then saved.
    /// </summary>
    public void AddToFavorites() {

      if (SelectedFormat == null) {
        return;
      }

      var format = Session.Query<BrilaRix.Model.Format>().First(f => f.Name.Equals(this.SelectedFormat.Name) && f.PrinterType.Name.Equals(this.SelectedFormat.PrinterType.Name));

      var favoriteFormat = new FavoriteFormat() { FormatName = format.Name, PrinterTypeName = format.PrinterType.Name, IsTemplate = format.Template };

      if (format != null) {
        FavoriteFormatList.Instance.Add(favoriteFormat);
        FavoriteFormatList.Instance.Save();
      }
    }

    /// <summary>
    /// Removes the entry from its side collection directly and from the shared list. The handler's
    /// later Remove on the side collection then finds nothing to remove.
    /// </summary>
    public void RemoveFromMenuFavorites(FavoriteFormat favoriteFormat) {
      if (favoriteFormat != null) {
        // If it is a template, then remove it only from FavoriteTemplates; Else, if it is not a template, remove it only from FavoriteFormats
        if (favoriteFormat.IsTemplate) {
          FavoriteTemplates.Remove(favoriteFormat);
        }
        else {
          FavoriteFormats.Remove(favoriteFormat);
        }
        FavoriteFormatList.Instance.Remove(favoriteFormat);
        FavoriteFormatList.Instance.Save();
      }
    }

    public void RemoveAllFromMenuFavorites(FavoriteFormat favoriteFormat) {
      if (favoriteFormat != null) {
        // If it is a template, then clear all from FavoriteTemplates; Else, if it is not a template, clear all from FavoriteFormats
        if (favoriteFormat.IsTemplate) {
          // Only this side's entries leave the shared list. A copy is walked, because each removal
          // also reaches this side's collection through FavoriteFormatsCollectionChanged.
          FavoriteFormatList.Instance.RemoveRange(FavoriteTemplates.ToList());
          // Leaves the side collection empty whether or not the handler has already removed its
          // entries.
          FavoriteTemplates.Clear();
        }
        else {
          FavoriteFormatList.Instance.RemoveRange(FavoriteFormats.ToList());
          FavoriteFormats.Clear();
        }
        // One save covers the whole batch removal.
        FavoriteFormatList.Instance.Save();
      }
    }
    /// <summary>
    /// Retrive a Format by Format name only or by format name and printer type for legacy compatibility
    /// </summary>
    protected Format RetriveFormateByFormatNameAndPrinterTypeName(string formatName, string printerTypeName) {
      // With no printer type (older entries), the first format with that name is used. A missing
      // match returns null, and TryToCreateProject reports that.
      if (string.IsNullOrEmpty(printerTypeName)) {
        return Session.Query<Format>().FirstOrDefault(x => x.Name.Equals(formatName));
      }
      else {
        // Both the format name and the printer type name must match.
        return Session.Query<Format>().FirstOrDefault(x => x.Name.Equals(formatName) && x.PrinterType.Name.Equals(printerTypeName));
      }
    }

    /// <summary>
    /// Dispatches on the clicked item's type. Favorites and recent formats resolve their format by
    /// name, adding the printer type name when one is stored, and go through TryToCreateProject. A
    /// recent file opens only if it still exists, and a missing file does nothing. Other item types
    /// are ignored.
    /// </summary>
    public void NavBar(object item) {
      if (item is FavoriteFormat) {
        var favoriteFormat = (FavoriteFormat)item;
        var format = this.RetriveFormateByFormatNameAndPrinterTypeName(favoriteFormat.FormatName, favoriteFormat.PrinterTypeName);
        this.TryToCreateProject(format, favoriteFormat.FormatName, favoriteFormat.PrinterTypeName);
      }
      else if (item is RecentFormat) {
        var recentFormat = (RecentFormat)item;
        var format = this.RetriveFormateByFormatNameAndPrinterTypeName(recentFormat.FormatName, recentFormat.PrinterTypeName);
        this.TryToCreateProject(format, recentFormat.FormatName, recentFormat.PrinterTypeName);
      }
      else if (item is RecentFile) {
        var recentFile = (RecentFile)item;
        if (new FileInfo(recentFile.FullPath).Exists) {
          try {
            OpenProject(recentFile.FullPath);
            // Adds and saves the path only after OpenProject returns. If opening throws, the
            // recent list is left unchanged.
            this.RecentFiles.Add(recentFile.FullPath);
            this.RecentFiles.Save();
          } catch(Exception e) {
            MessageBoxService.Show(e.Message, "Error", MessageBoxButton.OK);
          }
        }
      }

    }

    /// <summary>
    /// Creates the project when the format was found. Otherwise it reports name and printer joined
    /// by "-", as in "Label1-P2"; for an entry with no printer name the text ends with "-".
    /// </summary>
    protected void TryToCreateProject(Format format, string formatName, string printerName) {
      if (format != null) {
        this.CreateProject(format);
      }
      else {
        MessageBoxService.Show(string.Format(BrilaRix.Resources.Localization.Messages.Resources.FormatNotFound, formatName + "-" + printerName),
            BrilaRix.Resources.Localization.Controls.Resources.CreateProject, MessageBoxButton.OK, MessageBoxImage.Asterisk);
      }
    }

    /// <summary>
    /// Does nothing without a selection.
    /// </summary>
    public virtual void CreateProject() {
      if (SelectedFormat != null) {
        this.CreateProject(SelectedFormat);
      }
    }

    /// <summary>
    /// Asks for confirmation first, and answering No leaves everything unchanged. On Yes, the
    /// format returned by PerformCreateProject is the one reloaded from the session, and that copy
    /// is used for the recent-formats check.
    /// </summary>
    private void CreateProject(Format format, WizardViewModel wizardViewModel = null) {

      var confirmResult = MessageBoxService.Show(string.Format(BrilaRix.Resources.Localization.Messages.Resources.CreateNewProject, format.Name),
            BrilaRix.Resources.Localization.Controls.Resources.CreateProject, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

      if (confirmResult == MessageBoxResult.Yes) {

        format = PerformCreateProject(format, wizardViewModel);

        // Recent entries without a printer type name are ignored, and the rest match on format
        // name only. For example, a stored "F1" with no printer name does not count, so an entry
        // for "F1" with its printer is added. RecentFormats is the same list instance, so the
        // insert in PerformCreateProject normally makes this check find the entry.
        if (RecentFormatsList.Instance.Where(f => { return !string.IsNullOrEmpty(f.PrinterTypeName); }).FirstOrDefault(x => x.FormatName.Equals(format.Name)) == null) {
          var recentFormat = new RecentFormat() { FormatName = format.Name, PrinterTypeName = format.PrinterType.Name };
          RecentFormatsList.Instance.Add(recentFormat);
          RecentFormatsList.Instance.Save();
        }
      }
    }
    /// <summary>
    /// Builds a project with exactly one document: a template format yields a document from the
    /// template, and any other format yields an empty document. It then navigates to the editor,
    /// records the format as recent and sets the project name. OnNavigatedTo calls this directly,
    /// without CreateProject's confirmation.
    /// </summary>
    private Format PerformCreateProject(Format format, WizardViewModel wizardViewModel = null) {
      var project = new Project();
      project.Documents = new List<Document>();

      //Here we are force to get the format original from database to clean up all change made by windows here,
      //for instance, windows configurations are lost here when we send this format instance to labelEditorView, so
      //we get then format original again to prevent lost our windows configurations
      format = Session.Query<Format>().Include("PrinterType").First(f => f.Name.Equals(format.Name) && f.PrinterType.Name.Equals(format.PrinterType.Name));

      Document d = null;
      if (format.Template) {
        d = LabelEditorViewModel.CreateDocumentFromTemplate(format);
      }
      else {
        d = LabelEditorViewModel.GenerateEmptyDocument(format);
      }

      // Only wizard-created documents are normalized and get automatic calculation turned on.
      if (wizardViewModel != null) {
        wizardViewModel.NormalizeDocument(d);
        d.DoPerformAutocalc = true;
      }

      project.Documents.Add(d);

      // Navigation comes before the recent-list update, so an exception thrown while navigating
      // leaves the recent formats unchanged.
      this.NavigateToEditorView(project);

      if (RecentFormatsList.Instance.Where(f => { return !string.IsNullOrEmpty(f.PrinterTypeName); }).FirstOrDefault(f => f.FormatName.Equals(format.Name)) == null) {
        var recentFormat = new RecentFormat() { FormatName = format.Name, PrinterTypeName = format.PrinterType.Name };
        // Inserting at index 0 puts the newest entry first. Saving RecentFormatsList.Instance
        // persists it because RecentFormats refers to that list.
        RecentFormats.Insert(0, recentFormat);
        RecentFormatsList.Instance.Save();
      }
      AppManager.Instance.ProjectName = BrilaRix.Resources.Localization.Controls.Resources.NewProject;

      return format;
    }

    /// <summary>
    /// Removes one entry by type and saves the affected list. For a recent format, both Remove
    /// calls target the same list instance, so the second finds nothing.
    /// </summary>
    public void ClearItem(object item) {
      if (item is RecentFile) {
        this.RecentFiles.Remove((RecentFile)item);
        this.RecentFiles.Save();
      }
      else if (item is RecentFormat) {
        var recentFormat = (RecentFormat)item;
        this.RecentFormats.Remove(recentFormat);
        RecentFormatsList.Instance.Remove(recentFormat);
        RecentFormatsList.Instance.Save();
      }
      else if (item is FavoriteFormat) {
        var favoriteFormat = (FavoriteFormat)item;
        this.RemoveFromMenuFavorites(favoriteFormat);
      }
    }

    /// <summary>
    /// Here the item only selects which list to empty, and its values are ignored, except for
    /// favorites, where its IsTemplate picks the side to clear.
    /// </summary>
    public void ClearList(object item) {
      if (item is RecentFile) {
        this.RecentFiles.Clear();
        this.RecentFiles.Save();
      }
      else if (item is RecentFormat) {
        RecentFormatsList.Instance.Clear();
        this.RecentFormats.Clear();
        RecentFormatsList.Instance.Save();
      }
      else if (item is FavoriteFormat) {
        var favoriteFormat = (FavoriteFormat)item;
        this.RemoveAllFromMenuFavorites(favoriteFormat);
      }
    }


    public void PrinterTypesLostFocus() {
      Console.WriteLine();
      this.SelectedPrinterType = null;
    }

    /// <summary>
    /// Picks the start folder in order: the last used directory if it still exists, then the
    /// configured labels folder (its existence is not checked), then the user's Personal folder.
    /// </summary>
    public static string GetOpenLabelsDirectory() {
      if (!String.IsNullOrEmpty(AppManager.Instance.LastDirectory) && Directory.Exists(AppManager.Instance.LastDirectory)) {
        return AppManager.Instance.LastDirectory;
      } else if (!String.IsNullOrEmpty(Settings.Default.LabelsFolder)) {
        return Settings.Default.LabelsFolder;
      }

      return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    }

    /// <summary>
    /// Shows the file dialog. After OK, it dispatches on the file's extension and then remembers
    /// the folder. The folder is remembered even when opening fails, because PerformOpenProjectFile
    /// handles its own errors.
    /// </summary>
    public void OpenProject() {

      // FilterIndex is one-based, so 3 selects the BrilaRix Plus (*.pemx) filter.
      var openFileDialog = new OpenFileDialog {
        DefaultExt = ".pemx",
        FilterIndex = 3,
        Filter = "All files (*.*)|*.*|All BrilaRix files (*.pem; *.pemx)|*.pem; *.pemx|BrilaRix Plus files (*.pemx)|*.pemx|BrilaRix files (*.pem)|*.pem|Pan-Mark files (*.wir; *.pip; *.lbl)|*.wir; *.pip; *.lbl",
        InitialDirectory = LandingPageViewModel.GetOpenLabelsDirectory()
      };

      if (openFileDialog.ShowDialog() == true) {

        String filename = openFileDialog.FileName;
        this.PerformOpenProjectFile(filename);

        // Saves the last directory
        FileInfo fileInfo = new FileInfo(filename);
        if (fileInfo.Directory != null) {
          AppManager.Instance.LastDirectory = fileInfo.Directory.FullName;
          openFileDialog.InitialDirectory = AppManager.Instance.LastDirectory;
        }
      }
    }

    /// <summary>
    /// Extensions are compared in lower case. ".pemx" does not end with ".pem", so those files and
    /// any other unlisted extension fall through to the FileManager branch. Only that branch
    /// records a recent file.
    /// </summary>
    private void PerformOpenProjectFile(String filename) {

      if (filename.ToLower().EndsWith(".pem")) {
        this.OpenLegacyFile(filename);
      }
      else if (filename.ToLower().EndsWith(".lbl") || filename.ToLower().EndsWith(".pip") || filename.ToLower().EndsWith(".wir")) {
        this.OpenPanMarkFile(filename);
      }
      else if (filename.ToLower().EndsWith(".lmd")) {
        this.OpenJSoftFile(filename);
      }
      else {
        try {
          RecentFile recentFile = OpenProject(filename);
          RecentFiles.Add(recentFile);
          RecentFiles.Save();
        }
        catch (Exception ex) {
          // The generic open error is followed by the exception text in parentheses.
          MessageBoxService.ShowMessage(BrilaRix.Resources.Localization.Messages.Resources.OpenFileError + " (" + ex.Message + ")");
        }
      }
    }
    /// <summary>
    /// Passes FileLocked as a callback, names the project by its full path and navigates to it.
    /// Exceptions are not caught here, so each caller handles them.
    /// </summary>
    private RecentFile OpenProject(String filename) {
      var project = _fileManager.OpenProject(filename, FileLocked);
      project.Name = filename;

      this.NavigateToEditorView(project);

      var recentFile = new RecentFile(filename);
      AppManager.Instance.ProjectName = filename;
      return recentFile;
    }

    private void NavigateToEditorView(Project project) {
      // The project travels to the editor wrapped in ObjectHolder, with MainViewModel as the
      // parent view model.
      NavigationService.Navigate("LabelEditorView", new ObjectHolder<Project>(project), this.MainViewModel);
    }

    /// <summary>
    /// Supplied to FileManager.OpenProject as a callback. It sets the application-wide ReadOnly
    /// flag, which nothing here resets.
    /// </summary>
    public void FileLocked() {
      MessageBoxService.Show(BrilaRix.Resources.Localization.Messages.Resources.FileOpenedInAnotherInstance, "", MessageBoxButton.OK);
      AppManager.Instance.ReadOnly = true;
    }

    /// <summary>
    /// Any exception is logged with the path and reported with a generic message. A null project
    /// ends the call without navigating.
    /// </summary>
    private void OpenJSoftFile(String filename) {
      Project project;
      try {
        project = _jSoftFileManager.OpenJSoftProject(filename);
      }
      catch (Exception ex) {
        log.Error("Error opening JSoft file " + filename, ex);
        MessageBoxService.ShowMessage(BrilaRix.Resources.Localization.Messages.Resources.OpenFileError);
        return;
      }

      if (project != null) {
        this.NavigateToEditorView(project);
      }
    }

    private void OpenLegacyFile(String filename) {

      Project project;
      try {
        // The dialog service is passed on so the file manager can show its own dialog.
        project = _legacyFileManager.OpenLegacyFile(filename, OpenLegacyFileService, false);
      }
      catch (Exception ex) {
        log.Error("Error opening legacy file " + filename, ex);
        MessageBoxService.ShowMessage(BrilaRix.Resources.Localization.Messages.Resources.OpenFileError);
        return;
      }

      if (project != null) {
        this.NavigateToEditorView(project);
      }
    }

    private void OpenPanMarkFile(String filename) {

      Project project;
      try {
        // Receives the same dialog service as the .pem handler.
        project = _panmarkFileManager.OpenPanMarkFile(filename, OpenLegacyFileService);
      }
      catch (Exception ex) {
        log.Error("Error opening panmark file " + filename, ex);
        MessageBoxService.ShowMessage(BrilaRix.Resources.Localization.Messages.Resources.OpenFileError);
        return;
      }

      if (project != null) {
        this.NavigateToEditorView(project);
      }
    }


    readonly UICommand closeCommand;
    readonly UICommand saveCommand;
    readonly UICommand cancelCommand;

    /// <summary>
    /// Save is detected by comparing the returned command with saveCommand. On Save, the language
    /// is checked and stored in the same way as PerformLanguageChanging, and the default font is
    /// saved.
    /// </summary>
    public void OpenOptionsDialog() {
      OptionsViewModel viewModel = ViewModelSource.Create<OptionsViewModel>();
      List<UICommand> commands = new List<UICommand> { saveCommand, cancelCommand };

      if (OptionsDialogService.ShowDialog(commands, BrilaRix.Resources.Localization.Controls.Resources.Options, viewModel) == saveCommand) {
        // SelectedLanguage has to be set when Save is chosen, or this dereference throws.
        String newLanguage = viewModel.SelectedLanguage.Key;
        String currentLanguage = RegistryManager.Instance.GetValue(RegistryManager.LANGUAGE);

        if (!string.Equals(currentLanguage, newLanguage)) {
          RegistryManager.Instance.SetValue(RegistryManager.LANGUAGE, newLanguage);
          MessageBoxService.Show(BrilaRix.Resources.Localization.Messages.Resources.RestartApplicationForNewLanguageConfiguration + "\n" + LocaleUtil.Instance().GetLocalizedMessage(newLanguage, "RestartApplicationForNewLanguageConfiguration"),
                                  BrilaRix.Resources.Localization.Controls.Resources.Settings,
                                  MessageBoxButton.OK);


        }

        Settings.Default.DefaultFont = viewModel.Font;
        Settings.Default.Save();

      } else {
        // On cancel, Reload discards settings values changed in memory but not saved.
        Settings.Default.Reload();
      }
    }

    /// <summary>
    /// Whatever the dialog result, the lookup data is reloaded from the session afterwards, and the
    /// settings view model is disposed by the using block.
    /// </summary>
    public void SettingsDialog(object obj) {

      using (var viewModel = ViewModelSource.Create<SettingsViewModel>()) {

        var dialogService = SettingsService;
        dialogService.ShowDialog(null, BrilaRix.Resources.Localization.Controls.Resources.Settings, viewModel);

        // Formats is cleared and refilled in place, so FormatsView, which wraps this same
        // instance, stays valid. MediaTypes and PrinterTypes are cleared and then replaced by new
        // lists.
        Formats.Clear();
        MediaTypes.Clear();
        PrinterTypes.Clear();

        // Bulk copy as much as possible to prevent notification multiple times
        Formats.AddRange(new ObservableCollection<Format>(Session.Query<Format>().OrderBy(f => f.Name).ToList<Format>()));

        // Refresh changed elements so their new values are visible
        Formats.Where(x => !viewModel.ChangedObjects.Where(y => y.Id == x.Id).IsEmpty()).ForEach(x => { Session.Refresh(x); });

        MediaTypes = Session.Query<MediaType>().ToList();
        PrinterTypes = Session.Query<PrinterType>().ToList();
        viewModel.ChangedObjects.Clear();
        FormatsView.Refresh(); // Just to reflect changes
        // Raises change notifications for all properties, so bindings pick up the replaced lists.
        // The PrinterTypesGrouped cache is not rebuilt.
        this.RaisePropertiesChanged();
      }
    }


    #region ISupportParameter
    /// <summary>
    /// Set by the navigation service before OnNavigatedTo runs.
    /// </summary>
    public object Parameter { get; set; }
    #endregion

    /// <summary>
    /// An array parameter is read as context then payload. "open" with a path opens that file, and
    /// "new" with a Format creates a project right away, with no confirmation. Other contexts are
    /// ignored. A parameter that is not an array is shown as message text. The title-change message
    /// is always published afterwards.
    /// </summary>
    public void OnNavigatedTo() {
      if (Parameter != null) {
        if (Parameter.GetType().IsArray) { // When Document is open
          var parameters = (object[])Parameter;
          var context = (string)parameters[0];

          switch (context) {
            case "open":
              this.PerformOpenProjectFile((string)parameters[1]);
              break;
            case "new":
              var format = (Format)parameters[1];
              this.PerformCreateProject(format);
              break;
          }
        }
        else {
          MessageBoxService.Show(Parameter.ToString(), "", MessageBoxButton.OK);
        }
      }
      var messenger = TinyIoCContainer.Current.Resolve<ITinyMessengerHub>();
      var message = new ChangeTitleMessage();
      messenger.Publish(message);
    }

    public void OnNavigatedFrom() {
    }

    /// <summary>
    /// Acts as a toggle: a visible guide window is closed. Otherwise a new 600 by 600 topmost tool
    /// window is built and shown, replacing any earlier reference.
    /// </summary>
    public void UserGuide() {
      if (userGuideWindow != null && userGuideWindow.IsVisible) {
        userGuideWindow.Close();
        return;
      }
      var vm = ViewModelSource.Create(() => new UserGuideViewModel());
      var view = new UserGuideView();
      view.DataContext = vm;

      userGuideWindow = new DXWindow();
      userGuideWindow.Title = BrilaRix.Resources.Localization.Controls.Resources.UserGuide;
      userGuideWindow.ShowIcon = false;
      userGuideWindow.WindowStyle = WindowStyle.ToolWindow;
      userGuideWindow.ResizeMode = ResizeMode.CanResize;
      userGuideWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      userGuideWindow.AllowSystemMenu = false;
      userGuideWindow.Topmost = true;
      userGuideWindow.Width = 600;
      userGuideWindow.Height = 600;
      userGuideWindow.Content = view;
      userGuideWindow.Show();
    }

    public void About() {

      // The dialog has a single OK button.
      List<UICommand> commands = new List<UICommand> { new UICommand(null, BrilaRix.Resources.Localization.Controls.Resources.OK, (ICommand<CancelEventArgs>)null, true, false) };

      string title = String.Format(BrilaRix.Resources.Localization.Controls.Resources.AboutTitle, BrilaRix.Resources.Localization.Controls.Resources.AppName);
      var aboutVm = ViewModelSource.Create(() => new AboutViewModel());
      AboutDialogService.ShowDialog(commands, title, aboutVm);
    }

    /// <summary>
    /// The main view model that navigated to this page; the editor is navigated to for it.
    /// </summary>
    public MainViewModel MainViewModel {
      // Read on each access from the parent view model. It is null when no parent is set or the
      // parent is not a MainViewModel.
      get { return this.GetParentViewModel<MainViewModel>(); }
    }
  }
}
