/*
 * Runs the label-creation wizard. The constructor builds market-filtered wizard lists and a
 * persisted favorites list from EMContext. While the user moves through the pages, the class
 * tracks the selected wizard, the data choice and the criterion conditions in CurrentConditions.
 * At the end it passes the document to one of several data-generator view models. The add and
 * remove dialogs edit the wizard's response sets, save through EMContext.SaveWizars and update the
 * combo box they were given. Template images are copied into a folder under the application base
 * directory and reloaded without caching.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Cache;

using System.Windows.Media.Imaging;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

using DevExpress.Xpf.Editors;

using Microsoft.Win32;

using Xceed.Wpf.Toolkit.Core;

using BrilaRix.Model;
using BrilaRix.Model.UI;
using BrilaRix.Runtime;

using BrilaRix.Runtime.Utils;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using MessageBoxResult = System.Windows.MessageBoxResult;


namespace BrilaRix.ViewModel
{
    using Resources = BrilaRix.Resources.Localization.Controls.Resources;
    using Messages = BrilaRix.Resources.Localization.Messages.Resources;
    using BrilaRix.View;
    using BrilaRix.Controls.Wizards;
    using BrilaRix.Controls.Wizards.Toolkit;

    /// <summary>
    /// DevExpress creates a runtime subclass of POCO view models through ViewModelSource. It gives
    /// virtual properties change notification and resolves service properties, so properties that
    /// the view binds to must stay virtual.
    /// </summary>
    [POCOViewModel]
    public class WizardViewModel : AbstractViewModel
    {
        /// <summary>
        /// Holds the single user guide window so Help can toggle it. It is null until Help is first
        /// called.
        /// </summary>
        private DXWindow userGuideWindow;
        private readonly EMContext emContext = EMContext.Instance;

        /// <summary>
        /// BrowseImage uses this to name the copied template file, so it must be set before
        /// browsing.
        /// </summary>
        public virtual Model.Wizard.PartNumber SelectedFormat { get; set; }
        public virtual Model.Wizard.Wizard SelectedWizard { get; set; }
        /// <summary>
        /// Set to true only by WizardFinish.
        /// </summary>
        public virtual bool FinishClicked { get; set; }
        public virtual bool CanFinish { get; set; }

        public virtual SeriesViewModel SeriesViewModel { get; set; }
        public virtual TIAViewModel TiaViewModel { get; set; }
        public virtual WizardPipemarkerViewModel WizardPipemarkerViewModel { get; set; }
        public virtual CabinetLocationViewModel CabinetLocationViewModel { get; set; }
        public virtual TextTableDataViewModel TextTableDataViewModel { get; set; }
        public virtual DataImportViewModel DataImportViewModel { get; set; }
        public virtual WizardSafetySignsViewModel WizardSafetySignsViewModel { get; set; }
        public virtual ObservableCollection<Model.Wizard.Wizard> Wizards { get; set; }
        public virtual ObservableCollection<Model.Wizard.Wizard> NetworkWizards { get; set; }
        public virtual ObservableCollection<Model.Wizard.Wizard> PanelShopWizards { get; set; }
        public virtual ObservableCollection<Model.Wizard.Wizard> ConstructionWizards { get; set; }
        /// <summary>
        /// Must stay in step with FavoriteWizardsList.Instance. AddToFavorites and
        /// RemoveFromFavorites update both.
        /// </summary>
        public virtual ObservableCollection<Model.Wizard.Wizard> FavoriteWizards { get; set; }

        /// <summary>
        /// These strings are matched against the same Resources values in GetActiveGenerator, so
        /// both places must use identical texts.
        /// </summary>
        public virtual ObservableCollection<string> DataChoices { get; set; }
        public virtual ObservableCollection<string> SafetySignsDataChoices { get; set; }

        public virtual string SelectedDataChoice { get; set; }
        public virtual string SelectedSafetySignsDataChoice { get; set; }

        /// <summary>
        /// Maps a criterion Id to the chosen choice Id, or to null. Format sets are found with
        /// SequenceEqual over this dictionary, so the pairs must be in the same order as a stored
        /// set's conditions to match.
        /// </summary>
        public IDictionary<int, int?> CurrentConditions { get; set; }

        /// <summary>
        /// The base getter returns null. The POCO proxy overrides it to resolve the dialog service
        /// registered under this key in the view.
        /// </summary>
        [ServiceProperty(Key = "AddWizardPropertyDialogService")]
        protected virtual IDialogService AddWizardPropertyDialogService => null;

        [ServiceProperty(Key = "AddPrinterTypeWizardPropertyDialogService")]
        protected virtual IDialogService AddPrinterTypeWizardPropertyDialogService => null;

        [ServiceProperty(Key = "AddFormatWizardDialogService")]
        protected virtual IDialogService AddFormatWizardDialogService => null;

        public WizardViewModel()
        {
            DataChoices = new ObservableCollection<string>
            {
                Resources.WZ_TextTable,
                Resources.WZ_Serialization,
                Resources.WZ_DataImport,
                Resources.WZ_Tia606B
            };

            SafetySignsDataChoices = new ObservableCollection<string>
            {
                Resources.WZ_SignGenerationWizard,
                Resources.WZ_UsePreDeterminedTpls
            };

            // Each list keeps only exact MarketKey matches, so a wizard with any other key appears
            // in none of the four lists. The queries are deferred and run when the
            // ObservableCollections are built below.
            var wizards = emContext.Wizards.Where(x => x.MarketKey.Equals("datacenterkey"));
            var networkWizards = emContext.Wizards.Where(x => x.MarketKey.Equals("networkkey"));
            var panelShopWizards = emContext.Wizards.Where(x => x.MarketKey.Equals("panelshopkey"));
            var constructionWizards = emContext.Wizards.Where(x => x.MarketKey.Equals("constructionkey"));

            // Favorites are stored by application name and matched back here against
            // Wizard.Application. Add and remove, by contrast, compare ApplicationKey.
            List<string> favoriteWizards = FavoriteWizardsList.Instance.Select(favoriteWizard => favoriteWizard.ApplicationName).ToList();
            var favoriteWizardsList = emContext.Wizards.Where(x => favoriteWizards.Contains(x.Application));

            Wizards = new ObservableCollection<Model.Wizard.Wizard>(wizards);
            NetworkWizards = new ObservableCollection<Model.Wizard.Wizard>(networkWizards);
            PanelShopWizards = new ObservableCollection<Model.Wizard.Wizard>(panelShopWizards);
            ConstructionWizards = new ObservableCollection<Model.Wizard.Wizard>(constructionWizards);

            CurrentConditions = new Dictionary<int, int?>();

            FavoriteWizards = new ObservableCollection<Model.Wizard.Wizard>(favoriteWizardsList);
        }

        /// <summary>
        /// A wizard whose ApplicationKey is already among the favorites is ignored and nothing is
        /// saved. Otherwise it is added to both the bound collection and the persisted list, and
        /// the list is written out.
        /// </summary>
        public void AddToFavorites(Model.Wizard.Wizard wizard)
        {
            Model.Wizard.Wizard found = FavoriteWizards
                .FirstOrDefault(w => w.ApplicationKey.Equals(wizard.ApplicationKey));

            if (found == null)
            {
                FavoriteWizards.Add(wizard);

                FavoriteWizardsList.Instance.Add(new FavoriteWizard
                {
                    ApplicationName = wizard.Application,
                    ApplicationKey = wizard.ApplicationKey
                });
                FavoriteWizardsList.Instance.Save();
            }
        }

        /// <summary>
        /// Does nothing unless a favorite with the same ApplicationKey exists. The persisted entry
        /// is looked up separately by key, and the list is saved only when that entry is found.
        /// </summary>
        public void RemoveFromFavorites(Model.Wizard.Wizard wizard)
        {
            Model.Wizard.Wizard found = FavoriteWizards
                .FirstOrDefault(w => w.ApplicationKey.Equals(wizard.ApplicationKey));

            if (found != null)
            {
                FavoriteWizards.Remove(wizard);

                FavoriteWizard favoriteWizard = FavoriteWizardsList.Instance
                    .FirstOrDefault(x => x.ApplicationKey.Equals(wizard.ApplicationKey));
                // FirstOrDefault returns the default value when no entry has the key, so this
                // check skips removing and saving in that case.
                if (favoriteWizard != default(FavoriteWizard))
                {
                    FavoriteWizardsList.Instance.Remove(favoriteWizard);
                    FavoriteWizardsList.Instance.Save();
                }
            }
        }

        public void OnTabSwitch()
        {
            // Bugfix for wizard back functionality
            SelectedWizard = null;
        }

        public void WizardFinish()
        {
            FinishClicked = true;
        }

        /// <summary>
        /// Acts as a toggle. If the guide window is showing, it is closed and the method returns.
        /// Otherwise a new window and view model are created each time.
        /// </summary>
        public void Help()
        {
            if (userGuideWindow != null && userGuideWindow.IsVisible)
            {
                userGuideWindow.Close();
                return;
            }
            
            UserGuideViewModel userGuideVM = ViewModelSource.Create<UserGuideViewModel>();
            UserGuideView userGuideView = new UserGuideView
            {
                DataContext = userGuideVM
            };

            // A topmost 600 by 600 tool window, centered on the screen, with no system menu.
            userGuideWindow = new DXWindow
            {
                Title = Resources.UserGuide,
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

        /// <summary>
        /// Under the POCO naming convention this runs with the new value before
        /// SelectedSafetySignsDataChoice changes. The template choice swaps in a copy of the shared
        /// template wizard. Any other choice selects the wizard whose ApplicationKey is the
        /// safety-signs key. First throws if no such wizard exists.
        /// </summary>
        public void OnSelectedSafetySignsDataChoiceChanging(string choice)
        {
            if (Resources.WZ_UsePreDeterminedTpls.Equals(choice))
            {
                Model.Wizard.Wizard wizard = EMContext.Instance.Wizards.First(w => w.MarketKey.Equals("panelshoptemplateskey"));
                 // Deep copy
                XmlSerializer serializer = new XmlSerializer(typeof(Model.Wizard.Wizard));
                StringWriter stringWriter = new StringWriter();
                serializer.Serialize(stringWriter, wizard);

                using (TextReader stringReader = new StringReader(stringWriter.ToString()))
                {
                    Model.Wizard.Wizard t_wizard = ((Model.Wizard.Wizard)serializer.Deserialize(stringReader));
                    // Reads from the current SelectedWizard, so a wizard must already be selected
                    // when the template choice is made.
                    t_wizard.Image = SelectedWizard.Image;
                    t_wizard.Market = SelectedWizard.Market;
                    t_wizard.Application = SelectedWizard.Application;
                    SelectedWizard = t_wizard;
                    // Clearing the safety signs view model matters for NormalizeDocument and
                    // GetActiveGenerator, which decide based on whether these sub view models are
                    // null.
                    WizardSafetySignsViewModel = null;
                }
            }
            else
            {
                SelectedWizard = EMContext.Instance.Wizards.First(w => "safetysignskey".Equals(w.ApplicationKey));
            }
        }

        /// <summary>
        /// Returns false without touching the document in one case: no data choice, no pipemarker
        /// or cabinet view model, and no safety signs view model with a selected format. Otherwise
        /// the active generator fills the document. For example, with all of those null except a
        /// safety view model that has a format, the document is filled by that safety view model.
        /// </summary>
        public bool NormalizeDocument(Document document)
        {
            if (string.IsNullOrEmpty(SelectedDataChoice) && WizardPipemarkerViewModel == null && CabinetLocationViewModel == null)
            {
                if (WizardSafetySignsViewModel == null || WizardSafetySignsViewModel.SafetyDefinitions.SelectedFormat == null)
                {
                    return false;
                }
            }

            // GetActiveGenerator treats only null, not an empty string, as "no data choice". An
            // empty SelectedDataChoice therefore matches none of its branches.
            GetActiveGenerator(SelectedDataChoice).FillWithContent(document);

            return true;
        }

        /// <summary>
        /// Page names must match the names of the wizard pages in the view. Going back from the
        /// method choice page clears that choice and points AppSelector's NextPage back to the
        /// method choice page, so moving forward again returns there.
        /// </summary>
        public void WizardPrevious(CancelRoutedEventArgs eventArgs)
        {
            Controls.Wizards.Toolkit.Wizard wizard = (Controls.Wizards.Toolkit.Wizard)eventArgs.OriginalSource;
            if (wizard.CurrentPage.Name.Equals("DataChoiceSelector"))
            {
                SelectedDataChoice = null;
                return;
            }

            if ("SafetySignMethodChoicePage".Equals(wizard.CurrentPage.Name))
            {
                SelectedSafetySignsDataChoice = null;

                WizardPage appSelector = wizard.GetWizardPageByName("AppSelector");
                WizardPage safetySignMethodChoicePage = wizard.GetWizardPageByName("SafetySignMethodChoicePage");

                appSelector.NextPage = safetySignMethodChoicePage;
            }
        }

        /// <summary>
        /// Leaving the safety signs format page asks the safety view model to select its legend,
        /// but only if that view model exists.
        /// </summary>
        public void WizardNext(CancelRoutedEventArgs eventArgs)
        {
            Controls.Wizards.Toolkit.Wizard wizard = (Controls.Wizards.Toolkit.Wizard)eventArgs.OriginalSource;
            if (wizard.CurrentPage.Name.Equals("SafetySignsFormatSelector"))
            {
                if (WizardSafetySignsViewModel != null)
                {
                    WizardSafetySignsViewModel.SelectLegend();
                }
            }
        }

        /// <summary>
        /// With a null selector, the first non-null view model wins, in this order: pipemarker,
        /// cabinet location, safety signs. A matching text returns its view model even when that
        /// property is null. Any other value throws.
        /// </summary>
        protected IDataGenerator GetActiveGenerator(string dataSelector)
        {
            if (dataSelector == null && WizardPipemarkerViewModel != null)
            {
                return WizardPipemarkerViewModel;
            }
            if (dataSelector == null && CabinetLocationViewModel != null)
            {
                return CabinetLocationViewModel;
            }
            if (dataSelector == null && WizardSafetySignsViewModel != null)
            {
                return WizardSafetySignsViewModel;
            }
            if (Resources.WZ_TextTable.Equals(dataSelector))
            {
                return TextTableDataViewModel;
            }
            if (Resources.WZ_Serialization.Equals(dataSelector))
            {
                return SeriesViewModel;
            }
            if (Resources.WZ_DataImport.Equals(dataSelector))
            {
                return DataImportViewModel;
            }
            if (Resources.WZ_Tia606B.Equals(dataSelector))
            {
                return TiaViewModel;
            }

            throw new Exception("Not supported");
        }

        /// <summary>
        /// args[0] must be the Criterion and args[1] the ComboBoxEdit it feeds. A criterion
        /// captioned as the printer type gets a subclassed view model and its own dialog service.
        /// </summary>
        public void AddWizardPropertyDialog(object[] args)
        {
            AddWizardPropertyViewModel addWizardPropertyVM;
            Model.Wizard.Criterion criterion = (Model.Wizard.Criterion)args[0];
            ComboBoxEdit comboBoxEdit = (ComboBoxEdit)args[1];
            IDialogService dialogService = AddWizardPropertyDialogService;

            if (!Resources.PrinterType.Equals(criterion.Caption))
            {
                addWizardPropertyVM = ViewModelSource.Create(() => new AddWizardPropertyViewModel(criterion, comboBoxEdit));
            }   
            else
            {
                addWizardPropertyVM = ViewModelSource.Create(() => new AddPrinterTypeWizardPropertyViewModel(criterion, comboBoxEdit));
                dialogService = AddPrinterTypeWizardPropertyDialogService;
            }

            UICommand close = new UICommand { Id = MessageBoxResult.Cancel, Caption = Resources.Cancel, IsCancel = true, IsDefault = false };
            // The Save button has a no-op command whose CanExecute is false while the view model
            // reports errors, so the dialog cannot be confirmed with invalid input.
            UICommand ok = new UICommand { Caption = Resources.Save, IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>(x => { }, x => !addWizardPropertyVM.HasErrors) };

            var result = dialogService.ShowDialog(new List<UICommand> { ok, close }, Resources.Add + " " + criterion.Caption, addWizardPropertyVM);
            // The result is compared by reference with the ok command instance. Only Save adds the
            // new choice to the criterion, saves it, and adds and selects it in the combo box.
            if (result == ok)
            {
                addWizardPropertyVM.Criterion.Choices.Add(addWizardPropertyVM.Choice);
                EMContext.Instance.SaveWizars();
                addWizardPropertyVM.ComboBoxEdit.Items.Add(addWizardPropertyVM.Choice);
                addWizardPropertyVM.ComboBoxEdit.SelectedItem = addWizardPropertyVM.Choice;
            }
        }

        /// <summary>
        /// Runs only when an item is selected and the user answers Yes. The choice is removed from
        /// the criterion. Every response set of SelectedWizard with a condition on this criterion
        /// pointing at that choice is deleted. Finally the item leaves the combo box and the
        /// wizards are saved.
        /// </summary>
        public void RemoveWizardPropertyDialog(object[] args)
        {
            Model.Wizard.Criterion criterion = (Model.Wizard.Criterion)args[0];
            ComboBoxEdit comboBoxEdit = (ComboBoxEdit)args[1];

            if (comboBoxEdit.SelectedItem != null && MessageBoxService.Show(string.Format(Messages.DeleteCriterion, ((Model.Wizard.Choice)comboBoxEdit.SelectedItem).Text), Resources.Delete, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                criterion.Choices.Remove((Model.Wizard.Choice)comboBoxEdit.SelectedItem);

                // This must run before the combo item is removed, because the predicate reads the
                // still-selected item's Id. For example, with criterion Id 3 and choice Id 7, a
                // set with condition 3→7 is removed, while sets with 3→5 or 3→null are kept.
                SelectedWizard.ResponseSets.RemoveAll(x => x.Conditions.Any(y =>
                {
                    if (y.Key == criterion.Id)
                    {
                        int? value = y.Value;
                        int id = ((Model.Wizard.Choice)comboBoxEdit.SelectedItem).Id;

                        // A null condition value never matches, even when the choice Id is 0.
                        return value.GetValueOrDefault() == id && value.HasValue;
                    }

                    return false;
                }));

                comboBoxEdit.Items.Remove(comboBoxEdit.SelectedItem);
                EMContext.Instance.SaveWizars();
            }
        }

        /// <summary>
        /// args[0] is the format selector page and args[1] its combo box. In template mode the
        /// formats are written into the shared template wizard instead of SelectedWizard.
        /// </summary>
        public void AddFormatWizardDialog(object[] args)
        {
            bool showTemplates = Resources.WZ_UsePreDeterminedTpls.Equals(((WizardFormatSelector)args[0]).SelectedSafetySignsDataChoice);
            ComboBoxEdit comboBoxEdit = (ComboBoxEdit)args[1];

            AddFormatWizardViewModel viewModel = ViewModelSource.Create(() => new AddFormatWizardViewModel(comboBoxEdit, showTemplates));

            UICommand close = new UICommand { Id = MessageBoxResult.Cancel, Caption = Resources.Cancel, IsCancel = true, IsDefault = false };
            UICommand ok = new UICommand { Caption = Resources.Save, IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>(x => { }, x => !viewModel.HasErrors) };

            var currentResult = AddFormatWizardDialogService.ShowDialog(new List<UICommand> { ok, close }, Resources.Format, viewModel);
            if (currentResult == ok)
            {
                // Matches a response set only when its conditions equal CurrentConditions pair by
                // pair and in the same order.
                Predicate<Model.Wizard.Set> criteria = x => x.Conditions.SequenceEqual(CurrentConditions);

                Model.Wizard.Wizard t_wizard = showTemplates ?
                    EMContext.Instance.Wizards.First(w => w.MarketKey.Equals("panelshoptemplateskey")) : SelectedWizard;

                Model.Wizard.Set set = t_wizard.ResponseSets.Find(criteria);
                // If no set exists for the current condition combination, one is created. It gets
                // its own copy of the conditions, so later edits to CurrentConditions do not
                // change it.
                if (set == null)
                {
                    set = new Model.Wizard.Set();
                    set.Conditions = new Model.Wizard.XmlDictionary<int, int?>();

                    set.Conditions.AddRange(CurrentConditions);
                    set.PartNumbers = new List<Model.Wizard.PartNumber>();

                    t_wizard.ResponseSets.Add(set);
                }

                var partNumbers = new List<Model.Wizard.PartNumber>();
                foreach (var viewModelSelectedFormat in viewModel.SelectedFormats)
                {
                    // FormatKey is set to the format name. That key later becomes the template
                    // image file name, and this method does not check for duplicate part numbers.
                    partNumbers.Add(new Model.Wizard.PartNumber
                    {
                        FormatName = viewModelSelectedFormat.Name,
                        FormatKey = viewModelSelectedFormat.Name,
                    });
                }

                set.PartNumbers.AddRange(partNumbers);

                EMContext.Instance.SaveWizars();

                // The combo box receives the same PartNumber instances that were stored in the
                // set, so the remove dialog can take them back out of that set.
                viewModel.ComboBoxEdit.Items.AddRange(partNumbers.ToArray());
            }
        }

        /// <summary>
        /// Requires a response set matching CurrentConditions to exist in the chosen wizard. The
        /// part number is removed from that set and from the combo box, and then the wizards are
        /// saved.
        /// </summary>
        public void RemoveFormatWizardDialog(object[] args)
        {
            bool showTemplates = Resources.WZ_UsePreDeterminedTpls.Equals(((WizardFormatSelector)args[0]).SelectedSafetySignsDataChoice);
            ComboBoxEdit comboBoxEdit = (ComboBoxEdit)args[1];

            if (comboBoxEdit.SelectedItem != null && MessageBoxService.Show(string.Format(Messages.DeleteCriterion, ((Model.Wizard.PartNumber)comboBoxEdit.SelectedItem).FormatName), Resources.Delete, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                Model.Wizard.Wizard t_wizard = showTemplates ?
                    EMContext.Instance.Wizards.First(w => w.MarketKey.Equals("panelshoptemplateskey")) : SelectedWizard;

                t_wizard.ResponseSets.Find(x => x.Conditions.SequenceEqual(CurrentConditions))
                    .PartNumbers.Remove((Model.Wizard.PartNumber)comboBoxEdit.SelectedItem);

                comboBoxEdit.Items.Remove(comboBoxEdit.SelectedItem);

                EMContext.Instance.SaveWizars();
            }
        }

        /// <summary>
        /// Only .jpg files are offered. The chosen file is copied, overwriting any existing file,
        /// to the template path for SelectedFormat. The target folder is created first if it is
        /// missing, and then the shown image is refreshed.
        /// </summary>
        public void BrowseImage(Image image)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Image files (*.jpg)|*.jpg";
            fileDialog.InitialDirectory = FileManager.Instance.GetOpenPicturesDirectory();
            if (fileDialog.ShowDialog() == true)
            {
                string sourceFileName = fileDialog.FileName;
                string destinationFileName = GetTemplateFileName(SelectedFormat);

                if (!Directory.Exists(GetTemplateDirectory()))
                {
                    Directory.CreateDirectory(GetTemplateDirectory());
                }

                File.Copy(sourceFileName, destinationFileName, true);

                UpdateTemplateImage(image, SelectedFormat);
            }
        }

        /// <summary>
        /// Leaves the image unchanged when no template file exists. CacheOption is assigned twice,
        /// and the later OnLoad value is the one that applies: it reads the whole file at EndInit.
        /// IgnoreImageCache together with the bypass policy makes a file overwritten at the same
        /// path show its new content.
        /// </summary>
        public static void UpdateTemplateImage(Image image, Model.Wizard.PartNumber format)
        {
            Uri uri = new Uri("file:///" + GetTemplateFileName(format), UriKind.Absolute);
            if (File.Exists(uri.LocalPath))
            {
                BitmapImage imageObj = new BitmapImage();
                imageObj.BeginInit();
                imageObj.CacheOption = BitmapCacheOption.None;
                imageObj.UriCachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
                imageObj.CacheOption = BitmapCacheOption.OnLoad;
                imageObj.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                imageObj.UriSource = uri;
                imageObj.EndInit();
                image.Source = imageObj;
            }
        }

        /// <summary>
        /// True only when there are as many conditions as criteria. For example, 3 criteria with 2
        /// conditions chosen gives false.
        /// </summary>
        public bool IsAddFormatsEnabled
        {
            get
            {
                return SelectedWizard != null
                    && SelectedWizard.Criterias != null
                    && CurrentConditions != null
                    && SelectedWizard.Criterias.Count == CurrentConditions.Count;
            }
        }

        /// <summary>
        /// The path ends in a slash because GetTemplateFileName appends the file name by plain
        /// concatenation.
        /// </summary>
        public static string GetTemplateDirectory()
        {
            return Path.Combine(AppManager.Instance.BaseDir, @"Resources/Images/Wizards/Templates/");
        }

        /// <summary>
        /// A FormatKey of "A1" gives the template directory followed by "A1.jpg".
        /// </summary>
        public static string GetTemplateFileName(Model.Wizard.PartNumber format)
        {
            return GetTemplateDirectory() + format.FormatKey + ".jpg";
        }
    }
}
