/*
 * Backs the options screen and several label-editing dialogs. OptionsViewModel fills empty folder
 * settings with defaults and picks the display language, using the registry value first and the
 * built-in default second. It writes folder choices to Settings.Default and the chosen language to
 * the registry, and exports printer types, media types, formats and wizards to a .pemex file with
 * a version.txt beside it. It opens one NHibernate session per instance and uses it only during
 * that export. ResolvingInputsViewModel walks the user through input items one at a time, checking
 * each value's length before moving on. The item view models give their ManagedObject starting
 * style values after the base constructor has built it.
 */
namespace BrilaRix.ViewModel {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using CommonUtils;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.Native;
    using DevExpress.Xpf.Editors.Helpers;
    using Model;
    using NHibernate.Linq;
    using Runtime;
    using Runtime.Utils;
    using Microsoft.Win32;
    using System.IO;
    using System.ComponentModel;
    using Xceed.Wpf.Toolkit;
    using Properties;
    using ControlsResources = Resources.Localization.Controls.Resources;
    using Resources.Localization.Messages;
    using log4net;
    using Settings = BrilaRix.Properties.Settings;

    [POCOViewModel]
    public class OptionsViewModel : AbstractNavigationViewModel
    {
        private static ILog AnotarLogger = LogManager.GetLogger("BrilaRix.ViewModel.OptionsViewModel");
        public ObservableCollection<KeyValuePair<string, string>> Languages { get; set; }
        /// <summary>
        /// Position of SelectedLanguage in Languages, for binding a selector by index; it is -1
        /// when no language matched (see constructor).
        /// </summary>
        public int CurrentLanguageIndex { get; set; }

        public KeyValuePair<string, string> SelectedLanguage { get; set; }

        public ICollection<string> DateTimeFormats { get; set; }

        /// <summary>
        /// Hidden keeps the element's layout space in WPF, unlike Collapsed.
        /// </summary>
        public Visibility AdminMode
        {
            get
            {
                return AppManager.Instance.AdminMode ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Font Font { get; set; }

        private readonly RegistryManager registryManager = RegistryManager.Instance;
        private readonly DateTimeUtils _dateTimeUtils = DateTimeUtils.Instance();
        /// <summary>
        /// Opened as soon as the instance is created and released only by the finalizer, so it
        /// stays open until garbage collection; ExportData and PerformUnproxy depend on it.
        /// </summary>
        private NHibernate.ISession Session = DbSessionProvider.Instance.OpenSession();
        private EMContext _emContext = EMContext.Instance;
        private FullDataFileManager _fileManager = FullDataFileManager.Instance;

        public OptionsViewModel()
        {
            // Runs first so the folder settings have values before any binding reads them.
            CheckDefaultFolders();
            Languages = GetPredefinedLanguages();

            var language = registryManager.GetValue(RegistryManager.LANGUAGE);
            // Case-sensitive match on the culture key; a null or unknown registry value finds
            // nothing, and FirstOrDefault then yields a default pair whose Key and Value are null.
            var selectedLanguage = Languages.FirstOrDefault(x => x.Key.Equals(language));
            // A null Value marks the "not found" default pair, so the lookup falls back to the
            // culture in Settings.Default.Language.
            if (selectedLanguage.Value == null)
            {
                selectedLanguage = Languages.FirstOrDefault(x => x.Key.Equals(Settings.Default.Language));
            }

            // For example, a registry value of "de-DE" gives index 2; if neither lookup matches,
            // the default pair is not in the list and the index is -1.
            CurrentLanguageIndex = Languages.IndexOf(selectedLanguage);
            SelectedLanguage = selectedLanguage;

            DateTimeFormats = _dateTimeUtils.AvailableDateTimeFormats();

            Font = Settings.Default.DefaultFont;
        }

        /// <summary>
        /// Runs on the finalizer thread at an unpredictable time; it is the only place in this
        /// class where the session is released.
        /// </summary>
        ~OptionsViewModel()
        {
            if (Session != null)
            {
                Session.Dispose();
            }
        }

        /// <summary>
        /// Fills only null or empty folder settings, so values the user chose are kept. Images
        /// default to My Pictures and the others to Documents. This only changes the in-memory
        /// settings; in this file, Settings.Default.Save is called only after a successful export.
        /// </summary>
        protected void CheckDefaultFolders()
        {
            if (string.IsNullOrEmpty(Settings.Default.ExportFormatsFolder))
            {
                Settings.Default.ExportFormatsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            };

            if (string.IsNullOrEmpty(Settings.Default.ImportFormatsFolder))
            {
                Settings.Default.ImportFormatsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            };

            if (string.IsNullOrEmpty(Settings.Default.LabelsFolder))
            {
                Settings.Default.LabelsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            };

            if (string.IsNullOrEmpty(Settings.Default.ImagesFolder))
            {
                Settings.Default.ImagesFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            };
        }

        /// <summary>
        /// Builds a list that starts with en-US and adds every culture that has its own satellite
        /// resources for ControlsResources. The list is then sorted by native display name.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> getAvailableLanguages()
        {
            ObservableCollection<KeyValuePair<string, string>> availableLanguages =
                new TypedListObservableCollection<KeyValuePair<string, string>>();

            var cEngCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            availableLanguages.Add(new KeyValuePair<string, string>(cEngCulture.Name, UppercaseFirst(cEngCulture.NativeName)));

            var localizationService = new System.Resources.ResourceManager(typeof(ControlsResources));

            foreach (System.Globalization.CultureInfo ci in
                 System.Globalization.CultureInfo.GetCultures(
                     System.Globalization.CultureTypes.AllCultures))
            {
                // tryParents false means a culture counts only if it has resources of its own, not
                // ones inherited from a parent; the invariant culture has an empty Name and is
                // excluded.
                if (localizationService.GetResourceSet(ci, true, false).IsNotNull() && !string.IsNullOrEmpty(ci.Name))
                {
                    availableLanguages.Add(new KeyValuePair<string, string>(ci.Name, UppercaseFirst(ci.NativeName)));
                }
            }

            var languagesList = new List<KeyValuePair<string, string>>(availableLanguages);
            // Ordinal order compares code points, which is why names are first given an upper-case
            // initial by UppercaseFirst.
            languagesList.Sort((x, y) => string.Compare(x.Value, y.Value, StringComparison.Ordinal));
            ObservableCollection<KeyValuePair<string, string>> result = new TypedListObservableCollection<KeyValuePair<string, string>>(languagesList);
            return result;
        }

        /// <summary>
        /// Fixed list of eleven cultures with localized display names. The order here sets the
        /// index values used by CurrentLanguageIndex.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> GetPredefinedLanguages()
        {
            ObservableCollection<KeyValuePair<string, string>> languages =
                new TypedListObservableCollection<KeyValuePair<string, string>>();
            languages.Add(new KeyValuePair<string, string>("en-US", ControlsResources.English));
            languages.Add(new KeyValuePair<string, string>("en-GB", ControlsResources.EnglishUK));
            languages.Add(new KeyValuePair<string, string>("de-DE", ControlsResources.German));
            languages.Add(new KeyValuePair<string, string>("es-ES", ControlsResources.Spanish));
            languages.Add(new KeyValuePair<string, string>("fr-FR", ControlsResources.French));
            languages.Add(new KeyValuePair<string, string>("it-IT", ControlsResources.Italian));
            languages.Add(new KeyValuePair<string, string>("nl-BE", ControlsResources.Dutch));
            languages.Add(new KeyValuePair<string, string>("pt-BR", ControlsResources.Portuguese));
            languages.Add(new KeyValuePair<string, string>("zh-Hans", ControlsResources.Chinese));
            languages.Add(new KeyValuePair<string, string>("ja", ControlsResources.Japanese));
            languages.Add(new KeyValuePair<string, string>("ko", ControlsResources.Korean));

            return languages;
        }

        /// <summary>
        /// Returns an empty string for null or empty input; otherwise it upper-cases only the first
        /// character using the current culture, e.g. "français" becomes "Français".
        /// </summary>
        private static string UppercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            return char.ToUpper(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// This method is called, when the user clicks on a menu item.
        ///
        /// The method selects the tab given by the tag of the clicked item
        /// </summary>
        /// <param name="item">the clicked menu item as TreeViewItem</param>
        public void ChageTab(TreeViewItem item)
        {
            object obj = item.Tag;
            // Convert.ToInt32 accepts a boxed int or a numeric string such as "3"; a null Tag
            // gives 0, and a non-numeric string throws FormatException.
            SelectedTab = Convert.ToInt32(obj);
        }

        public void SaveChanges(ListBox param)
        {
            // Needs a selected item: a null SelectedItem cannot be unboxed to the pair and throws.
            // Only the language is written here.
            var language = ((KeyValuePair<string, string>)param.SelectedItem).Key;
            registryManager.SetValue(RegistryManager.LANGUAGE, language);
        }

        public void ChangeLogFileDirectory()
        {
            var newPath = BrowseFolder();
            if (!string.IsNullOrEmpty(newPath))
            {
                Settings.Default.LogFolder = newPath;
            }
        }

        public void ChangeUpdateLocationFolder(string param)
        {
            // The "clear" argument empties the setting without showing the dialog.
            if (param == "clear")
            {
                Settings.Default.UpdateLocationFolder = "";
                return;
            }

            var newPath = BrowseFolder();
            if (!string.IsNullOrEmpty(newPath))
            {
                Settings.Default.UpdateLocationFolder = newPath;
            }
        }

        public void ChangeLabelsDirectory()
        {
            var newPath = BrowseFolder();
            if (!string.IsNullOrEmpty(newPath))
            {
                Settings.Default.LabelsFolder = newPath;
            }
        }

        public void ChangeImagesDirectory()
        {
            var newPath = BrowseFolder();
            if (!string.IsNullOrEmpty(newPath))
            {
                Settings.Default.ImagesFolder = newPath;
            }
        }

        public void ChangeExportDirectory()
        {
            var newPath = BrowseFolder();
            if (!string.IsNullOrEmpty(newPath))
            {
                Settings.Default.ExportFormatsFolder = newPath;
            }
        }

        public void ChangeImportDirectory()
        {
            var newPath = BrowseFolder();
            if (!string.IsNullOrEmpty(newPath))
            {
                Settings.Default.ImportFormatsFolder = newPath;
            }
        }

        /// <summary>
        /// The dialog's result is not checked; after a cancel SelectedPath is normally empty, which
        /// is why every caller ignores empty paths.
        /// </summary>
        protected string BrowseFolder()
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowDialog();
            return dialog.SelectedPath;
        }

        public void DateTimeUnitsAndFormatConfig(KeyValuePair<string, string> language)
        {
            // Despite its name, this variable holds the selected language key.
            var shortDateTimeFormat = SelectedLanguage.Key;
            // Locale settings are reconfigured only when the stored language differs from
            // SelectedLanguage; note that the comparison uses SelectedLanguage but the locale is
            // built from the argument's key.
            if (!string.Equals(RegistryManager.Instance.GetValue(RegistryManager.LANGUAGE), shortDateTimeFormat))
            {
                LocaleUtil.Instance().ConfigLocaleBaseOnLanguage(language.Key);
            }
        }

        /// <summary>
        /// Attached to the save dialog's FileOk event. Any name other than exactly "formats.pemex"
        /// (case-sensitive, path excluded) shows a message and sets Cancel, which keeps the dialog
        /// open for another choice.
        /// </summary>
        private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!((SaveFileDialog)sender).SafeFileName.Equals("formats.pemex"))
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(string.Format(Resources.FileNameMustEqual, "formats.pemex"));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Export the database to a pemex file.
        /// </summary>
        public void ExportDataBase()
        {

            // Show file save dialog box
            SaveFileDialog dialog = new SaveFileDialog()
            {
                FileName = "formats",
                DefaultExt = ".pemex",
                Filter = "BrilaRix Export Files | *.pemex",
                InitialDirectory = this.GetExportFormatsDirectory(),

            };

            // Show file save dialog box
            dialog.FileOk += new CancelEventHandler(openFileDialog1_FileOk);
            // The dialog returns a nullable bool; only true means the user confirmed a name that
            // passed the FileOk check.
            bool? result = dialog.ShowDialog();
            // Process save file dialog box results
            if (result == true)
            {
                try
                {
                    // Order matters: the data is written first, so a failing export skips the
                    // version increment, the version file and the settings save.
                    this.ExportData(dialog.FileName);
                    string path = System.IO.Path.GetDirectoryName(dialog.FileName);
                    DataBaseMigrationUtils.Insance().IncrementDbVersion();
                    // Writes the newly incremented version as plain text to version.txt in the
                    // export folder, replacing any existing file.
                    System.IO.File.WriteAllText(path + "\\version.txt", DataBaseMigrationUtils.Insance().GetDbVersion().Version.ToString());
                    Settings.Default.Save();
                    this.MessageBoxService.ShowMessage(Resources.FormatsAndTemplatesSuccessfullyExported);


                }
                catch (Exception ex)
                {
                    // Every failure in the block ends here and reports the chosen file name; the
                    // details go to the debug log only.
                    this.MessageBoxService.ShowMessage(string.Format(Resources.FileCannotBeOpened, dialog.FileName));
                    AnotarLogger.DebugFormat("Method: 'Void ExportDataBase()'. Line: ~302. " + ex.ToString());
                }

            }
        }

        /// <summary>
        /// Loads a lazy NHibernate proxy if it is not yet loaded, then asks the session to return
        /// the real entity behind it. The entity must belong to Session, and this must happen
        /// before the owning object is evicted.
        /// </summary>
        private T PerformUnproxy<T>(T entity)
        {
            if (!NHibernate.NHibernateUtil.IsInitialized(entity)) NHibernate.NHibernateUtil.Initialize(entity);

            entity = (T)Session.GetSessionImplementation().PersistenceContext.Unproxy(entity);

            return entity;
        }

        private void ExportData(string fileName)
        {
            // Evicting detaches the loaded objects from the session, so changes made to them
            // during export are not tracked or flushed to the database.
            var printerTypes = Session.Query<PrinterType>().ToList();
            printerTypes.ForEach(pt => Session.Evict(pt));

            var mediaTypes = Session.Query<MediaType>().ToList();
            mediaTypes.ForEach(mt => Session.Evict(mt));
            var formats = Session.Query<Format>().ToList();
            formats.ForEach(format =>
            {
                // Related entities are swapped for their real objects while the session can still
                // load them.
                format.MediaType = PerformUnproxy(format.MediaType);
                format.PrinterType = PerformUnproxy(format.PrinterType);

                if (format.TemplateImages != null)
                {
                    IList<TemplateImage> newData = null;
                    // An empty image collection becomes null in the exported format; for example,
                    // three images become a new list of three copies and zero images become null.
                    if (format.TemplateImages.Count > 0)
                    {
                        newData = new List<TemplateImage>();
                        foreach (var image in format.TemplateImages)
                        {
                            // Reading Content here, before the format is evicted, lets a lazily
                            // loaded value load through the session.
                            var content = image.Content;
                            newData.Add(new TemplateImage
                            {
                                ImageId = image.ImageId,
                                Content = content
                            });
                        }
                    }

                    // The copied list is assigned only after eviction, so the change to the
                    // detached format is not tracked by the session.
                    Session.Evict(format);
                    format.TemplateImages = newData;

                }
                else
                {
                    Session.Evict(format);
                }
            });
            // Wizards come from EMContext, not from the database session.
            var data = new UpdateDataWrapper { Formats = formats, PrinterTypes = printerTypes, MediaTypes = mediaTypes, Wizards = _emContext.Wizards };
            _fileManager.Save(fileName, data);
        }

        /// <summary>
        /// Uses the same Documents fallback as CheckDefaultFolders for when the setting is empty.
        /// </summary>
        protected string GetExportFormatsDirectory()
        {
            if (!string.IsNullOrEmpty(Settings.Default.ExportFormatsFolder))
            {
                return Settings.Default.ExportFormatsFolder;
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
    }

    [POCOViewModel]
    public class TemplateViewModel : ViewModelBase
    {
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Each setter in this class compares first, so assigning an equal value raises no
                // event; string comparison is ordinal, so values differing only in case still
                // count as a change.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        private bool _isFavorite;

        public bool IsFavorite
        {
            get
            {
                return _isFavorite;
            }
            set
            {
                if (_isFavorite == value)
                {
                    return;
                }

                _isFavorite = value;
                RaisePropertyChanged("IsFavorite");
            }
        }

        private string _password;

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal))
                {
                    return;
                }

                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        private string _confirmPassword;

        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                if (string.Equals(_confirmPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _confirmPassword = value;
                RaisePropertyChanged("ConfirmPassword");
            }
        }
    }

    [POCOViewModel]
    public class TextboxItemViewModel : AbstractAddObjectViewModel<Model.LabelNs.TextboxItem>
    {
        /// <summary>
        /// The base constructor runs first and provides ManagedObject; these values are the
        /// starting style of a new text box.
        /// </summary>
        public TextboxItemViewModel(Unit unit, Format format, EditLockMode editLockMode) : base(unit, format, editLockMode)
        {
            ManagedObject.Style.Stroke = "solid";
            ManagedObject.Style.StrokeWidth = 1;
            ManagedObject.Style.Margins = new Margins();
        }
    }

    [POCOViewModel]
    public class RectangleViewModel : AbstractAddObjectViewModel<Model.LabelNs.RectangleItem>
    {
        public RectangleViewModel(Unit unit, Format format, EditLockMode editLockMode) : base(unit, format, editLockMode)
        {
            this.initBorder("solid", System.Windows.Media.Colors.Black, 1);
        }

        /// <summary>
        /// Sets the thickness of all four sides to strokeWidth, which is 1 when called from the
        /// constructor.
        /// </summary>
        private void initBorder(string stroke, System.Windows.Media.Color color, float strokeWidth)
        {
            ManagedObject.Border.LeftBorder.Thickness = strokeWidth;
            ManagedObject.Border.RightBorder.Thickness = strokeWidth;
            ManagedObject.Border.TopBorder.Thickness = strokeWidth;
            ManagedObject.Border.BottomBorder.Thickness = strokeWidth;
        }
    }

    [POCOViewModel]
    public class ResolvingInputsViewModel
    {
        /// <summary>
        /// The DevExpress POCO proxy is expected to supply this service; on an instance created
        /// directly it is null, and Next would throw when reporting an error.
        /// </summary>
        protected virtual IMessageBoxService MessageBoxService { get { return null; } }
        public virtual IList<CommonUtils.InputData> Inputs { get; set; }

        public virtual InputData ResolvingItem { get; set; }

        public virtual bool EnablePrev { get; set; }

        public virtual string ResolvingInputType { get; set; }

        public virtual string ResolvingInputMask { get; set; }

        public event EventHandler RequestClose;
        /// <summary>
        /// Stays true unless Next is called on the last input with a valid value, so closing the
        /// window any other way reports a cancel.
        /// </summary>
        public bool Canceled { get; set; }

        protected void OnRequestClose()
        {
            if (RequestClose != null)
            {
                RequestClose(this, EventArgs.Empty);
            }
        }

        public PrintDialog PrintDialog { get; set; }

        private Document PerformDocument { get; set; }

        public ResolvingInputsViewModel()
        {
            this.Inputs = new List<InputData>();
            this.Canceled = true;
        }

        /// <summary>
        /// Requires ResolvingItem to be set and to wrap an InputItem, which InitInputs ensures. The
        /// value is checked through ToString().Length against the item's restriction, and a null
        /// value fails every restricted type.
        /// </summary>
        public void Next(Window win)
        {
            int current = this.Inputs.IndexOf(this.ResolvingItem);

            string errorMessage = string.Empty;
            var input = this.ResolvingItem.Item as Model.LabelNs.InputItem;
            var value = this.ResolvingItem.Data;
            // Examples: Fixed 5 with "1234" fails; Min 3 with "abc" passes; Max 3 with "abcd"
            // fails. Unrestricted and any other type fall through to default and always pass.
            switch (input.RestrictLengthType)
            {
                case RestrictionLengthType.Fixed:
                    if (!(value != null && input.RestrictionLengthValue == value.ToString().Length))
                    {
                        errorMessage = string.Format(Resources.LengthNotEqual, input.RestrictionLengthValue);
                    }
                    break;
                case RestrictionLengthType.Min:
                    if (!(value != null && value.ToString().Length >= input.RestrictionLengthValue))
                    {
                        errorMessage = string.Format(Resources.LengthMoreThan, input.RestrictionLengthValue);
                    }
                    break;
                case RestrictionLengthType.Max:
                    if (!(value != null && value.ToString().Length <= input.RestrictionLengthValue))
                    {
                        errorMessage = string.Format(Resources.LengthLessThan, input.RestrictionLengthValue);
                    }
                    break;
                default:
                    break;
            }

            // On a length error the current item stays selected and nothing else changes.
            if (errorMessage != string.Empty)
            {
                this.MessageBoxService.Show(errorMessage, ControlsResources.ResolvingInputFields, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }


            // Moves to the next input if there is one; after the last input, success is recorded
            // and the window closes.
            if (current + 1 < this.Inputs.Count())
            {
                this.ResolvingItem = this.Inputs[current + 1];
                this.EnableButtons();
                this.UpdateMaskType();
            }
            else
            {
                this.Canceled = false;
                win.Close();
            }
        }

        public void Prev()
        {
            // At the first input the selection stays put, but the button and mask state are still
            // refreshed.
            int current = this.Inputs.IndexOf(this.ResolvingItem);
            if (current > 0)
            {
                this.ResolvingItem = this.Inputs[current - 1];
            }

            this.EnableButtons();
            this.UpdateMaskType();
        }

        public void Cancel(Window win)
        {
            this.Canceled = true;
            win.Close();
        }

        /// <summary>
        /// Keeps only items wrapping an InputItem, so Inputs can be shorter than the argument. If
        /// none remain, ResolvingItem keeps its previous value, which is null on a new instance;
        /// callers can check HasForResolve.
        /// </summary>
        public void InitInputs(IList<InputData> inputs)
        {
            Inputs = inputs.Where(x => x.Item is Model.LabelNs.InputItem).ToList();
            if (this.HasForResolve())
            {
                this.ResolvingItem = this.Inputs[0];
            }
            this.EnableButtons();
            this.UpdateMaskType();
        }

        private void EnableButtons()
        {
            // The back button is enabled only when the current item is past the first position.
            EnablePrev = false;
            if (ResolvingItem != null && Inputs.IndexOf(ResolvingItem) > 0)
                EnablePrev = true;
        }

        /// <summary>
        /// Every input accepts any text (".*") unless its InputItem is not alphanumeric, in which
        /// case only digits are accepted.
        /// </summary>
        private void UpdateMaskType()
        {
            this.ResolvingInputType = "RegEx";
            this.ResolvingInputMask = ".*";
            if (this.ResolvingItem != null && !(this.ResolvingItem.Item as Model.LabelNs.InputItem).Alphanum)
            {
                this.ResolvingInputMask = "\\d*";
            }
        }

        public bool HasForResolve()
        {
            return this.Inputs.Count > 0;
        }

        /// <summary>
        /// Finds the group whose range holds labelIndex, searching from the last group backwards so
        /// later groups win when ranges overlap. Ranges are half-open: StartIndex 4 and Count 3
        /// cover indexes 4, 5 and 6.
        /// </summary>
        private Model.DocumentNs.Group GetLabelGrp(Document document, int labelIndex)
        {
            List<Model.DocumentNs.Group> groups = document.Groups;
            if (groups == null)
            {
                return null;
            }

            for (int i = groups.Count - 1; 0 <= i; --i)
            {
                var grp = groups[i];
                var range = grp.Range;
                // Groups without a range are skipped; a null group list or no match returns null.
                if (range == null) continue;
                var startIx = range.StartIndex;
                var count = range.Count;
                if (labelIndex >= startIx && labelIndex < (startIx + count)) return grp;
            }
            return null;
        }
    }

    [POCOViewModel]
    public class InputItemViewModel : AbstractAddObjectViewModel<Model.LabelNs.InputItem>, INotifyPropertyChanged
    {
        private bool _restrictionLengthValueEnable;
        /// <summary>
        /// Enables the length value input; it is kept in step with RestrictLengthType by
        /// ChangeRestrictionLengthType.
        /// </summary>
        public virtual bool RestrictionLengthValueEnable
        {
            get { return _restrictionLengthValueEnable; }
            set
            {
                if (_restrictionLengthValueEnable == value) return;
                _restrictionLengthValueEnable = value;
                OnPropertyChanged("RestrictionLengthValueEnable");
            }
        }

        public InputItemViewModel(Unit unit, Format format, EditLockMode editLockMode) : base(unit, format, editLockMode)
        {
            // Defaults for a new input item: black solid stroke of width 1, empty name,
            // alphanumeric input, EachInGroup set, and no length restriction, which is why the
            // length value input starts disabled.
            ManagedObject.Style.Stroke = "solid";
            ManagedObject.Style.Color = "#000000";
            ManagedObject.Style.StrokeWidth = 1;
            ManagedObject.Name = string.Empty;
            ManagedObject.Alphanum = true;
            ManagedObject.EachInGroup = true;
            RestrictionLengthValueEnable = false;
            ManagedObject.RestrictLengthType = RestrictionLengthType.Unrestricted;

            // Forwards changes on the managed item under the name "ManagedObject." plus the
            // property, so bindings on nested paths refresh. The subscription keeps a reference
            // from ManagedObject back to this view model.
            ManagedObject.PropertyChanged += new PropertyChangedEventHandler(this.InputItemViewModel_PropertyChanged);
        }

        private void InputItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("ManagedObject." + e.PropertyName);
        }

        public void ChangeRestrictionLengthType()
        {
            // Any restriction other than Unrestricted enables the length value input.
            RestrictionLengthValueEnable = !(ManagedObject.RestrictLengthType == RestrictionLengthType.Unrestricted);
        }

        public event PropertyChangedEventHandler PropertyChanged;


        [Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Public entry point that does the same as OnPropertyChanged.
        /// </summary>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }
    }
}
