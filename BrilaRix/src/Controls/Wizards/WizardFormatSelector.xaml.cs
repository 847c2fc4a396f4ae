/*
 * Builds one wizard step in which each criterion of a wizard becomes a combo box, and the picks
 * narrow one another until a list of part-number formats can be offered. Setting the Wizard
 * dependency property rebuilds the combos and routes the next wizard page. Setting
 * SelectedSafetySignsDataChoice rebuilds the combos again, adding a template image when
 * predetermined templates are chosen. Each pick runs ComboValueChanged, which clears and refills
 * the later combos from the wizard's response sets. It then fills the format combo from the fully
 * matching response set or, for pipe markers, from a database query filtered by description text.
 * The combo list, the current wizard and the template image are shared by these methods, and every
 * pick is mirrored into the view model's CurrentConditions.
 */
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.LayoutControl;

using BrilaRix.CommonUtils;
using BrilaRix.Converters;
using BrilaRix.Model;
using BrilaRix.Model.Wizard;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Utils;
using BrilaRix.View;
using BrilaRix.ViewModel;

using FluentNHibernate.Utils;


using NHibernate;
using NHibernate.Hql;
using NHibernate.Linq;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using Image = System.Windows.Controls.Image;
using LocalizedResources = BrilaRix.Resources.Localization.Controls.Resources;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for WizardFormatSelector.xaml
    /// </summary>
    public partial class WizardFormatSelector : INotifyPropertyChanged
    {
        /// <summary>
        /// Setting this runs InitControl and then InitWizardPage through the OnPropertyChanged
        /// override below; a null value leaves the page as it was, since both methods return early
        /// on null.
        /// </summary>
        public static readonly DependencyProperty WizardProperty =
            DependencyProperty.Register("Wizard", typeof(Model.Wizard.Wizard), typeof(WizardFormatSelector),
                new PropertyMetadata(null));

        /// <summary>
        /// Compared with the localized predetermined-templates text: a match switches the combos to
        /// the panel shop templates wizard and adds the template image, while any other non-null
        /// value installs a new safety signs page.
        /// </summary>
        public static readonly DependencyProperty SelectedSafetySignsDataChoiceProperty =
            DependencyProperty.Register("SelectedSafetySignsDataChoice", typeof(string), typeof(WizardFormatSelector),
                new PropertyMetadata(null));

        /// <summary>
        /// The wizard control whose pages are looked up by name; it must be set before Wizard
        /// changes or a non-template data choice is set, since those paths dereference it.
        /// </summary>
        public static readonly DependencyProperty WizardCtrlProperty =
            DependencyProperty.Register("WizardCtrl", typeof(Toolkit.Wizard), typeof(WizardFormatSelector),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(WizardViewModel), typeof(WizardFormatSelector),
                new PropertyMetadata(null));

        /// <summary>
        /// The field target puts NonSerialized on the event's generated backing field, so a
        /// serializer skips the subscriber list.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Holds the session from the latest FindFormatTypes call; the setter raises
		/// PropertyChanged only when a different session object is assigned.
		/// </summary>
		private ISession Session
		{
			get => _session;
			set
			{
				if (_session == value) return;
				_session = value;
				OnPropertyChanged(nameof(Session));
			}
		}
		/// <summary>
		/// The wizard whose criteria and response sets the combos currently show; InitControl sets
		/// it, and it differs from the Wizard property when the panel shop templates wizard is
		/// loaded.
		/// </summary>
		private Model.Wizard.Wizard _wizard;
        /// <summary>
        /// One combo per criterion, in the order of the wizard's Criterias; an index here is the
        /// cascade position, so combo i+1 is refilled from the picks in combos 0..i, and pipe
        /// markers read positions 1, 2 and 3.
        /// </summary>
        private List<ComboBoxEdit> _comboList = new List<ComboBoxEdit>();
        /// <summary>
        /// True while ClearSubsequentCombos resets combos, so the EditValueChanged events those
        /// resets raise are ignored instead of cascading again.
        /// </summary>
        private bool _isClearingCombos;

        /// <summary>
        /// Created only when predetermined templates are chosen; the format methods check it for
        /// null before clearing or filling its Source.
        /// </summary>
        private Image tplImage;
		private ISession _session;

		/// <summary>
		/// One shared instance per color and material name, returned by GetColorChoice and
		/// GetFormatChoice, so AddChoices can recognise a choice already in a combo and
		/// TranslateChoice can relabel it in place.
		/// </summary>
		private Choice ColorChoice_Blue = new Choice();
        private Choice ColorChoice_White = new Choice();
        private Choice ColorChoice_Green = new Choice();
        private Choice ColorChoice_Brown = new Choice();
        private Choice ColorChoice_Yellow = new Choice();
        private Choice ColorChoice_Red = new Choice();
        private Choice ColorChoice_Orange = new Choice();
        private Choice ColorChoice_Purple = new Choice();
        private Choice ColorChoice_Gray = new Choice();
        private Choice ColorChoice_Clear = new Choice();
        private Choice ColorChoice_Black = new Choice();
        private Choice ColorChoice_Silver = new Choice();
        private Choice ColorChoice_Aqua = new Choice();
        private Choice ColorChoice_Amber = new Choice();
        private Choice ColorChoice_Gold = new Choice();
        private Choice FormatTypeChoice_Vinyl = new Choice();
        private Choice FormatTypeChoice_Reflective = new Choice();
        private Choice FormatTypeChoice_Supertack = new Choice();
        private Choice FormatTypeChoice_Polyester = new Choice();
        private Choice FormatTypeChoice_Photoluminescent = new Choice();

		public WizardFormatSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises the INotifyPropertyChanged event; the Session setter is the caller here.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// WPF calls this for every dependency property change on the control, so the property name
        /// decides what to rebuild. InitControl runs before InitWizardPage, and it needs
        /// DataContext to already be a WizardViewModel, as do the pipe marker and rack cabinet
        /// branches of InitWizardPage.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name.Equals("Wizard"))
            {
                InitControl((Model.Wizard.Wizard)e.NewValue);
                InitWizardPage((Model.Wizard.Wizard)e.NewValue);
            }

            if (e.Property.Name.Equals("SelectedSafetySignsDataChoice"))
            {
                if (SelectedSafetySignsDataChoice != null)
                {
                    if (SelectedSafetySignsDataChoice.Equals(LocalizedResources.WZ_UsePreDeterminedTpls))
                    {
                        // First throws if no wizard has this market key. The Wizard property
                        // itself is left unchanged, so InitWizardPage is not rerun and the page
                        // title and image stay those of the selected wizard.
                        var wizard = EMContext.Instance.Wizards.First(w =>
                            w.MarketKey.Equals("panelshoptemplateskey"));
                        InitControl(wizard);
                    }
                    else
                    {
                        ((WizardViewModel)DataContext).WizardSafetySignsViewModel =
                            ViewModelSource.Create<WizardSafetySignsViewModel>(() =>
                                new WizardSafetySignsViewModel((WizardViewModel)DataContext));

                        // A non-template choice creates a new safety signs view model and view
                        // each time, replacing the page content. The combos are then rebuilt from
                        // the Wizard property, which also drops any template image from the
                        // layout.
                        var safetySignsWizardPage = new WizardSafetySignsView
                        {
                            DataContext = ((WizardViewModel)DataContext).WizardSafetySignsViewModel
                        };

                        WizardCtrl
                            .GetWizardPageByName("SafetySignsPage").Content = safetySignsWizardPage;

                        InitControl(Wizard);
                    }
                }
            }

            // Passing every change on, including the ones handled above, keeps the framework's own
            // handling of each property change.
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Chooses which page follows the format selector and sets this page's image, title and
        /// prompt; a null wizard changes nothing.
        /// </summary>
        private void InitWizardPage(Model.Wizard.Wizard wizard)
        {
            if (wizard == null)
            {
                return;
            }

            var formatSelectorPage = WizardCtrl.GetWizardPageByName("FormatSelector");

            var pipemarkerWizardPage = WizardCtrl.GetWizardPageByName("PipemarkerPage");

            var rackCabinetWizardPage = WizardCtrl.GetWizardPageByName("RackCabinetPage");

            var dataChoicePage = WizardCtrl.GetWizardPageByName("DataChoiceSelector");

            // Pipe marker and rack cabinet wizards get a freshly created view model and view on
            // their own page and jump straight to it; any other application key goes to the data
            // choice page, whose content is not touched here.
            if ("pipemarkerkey".Equals(wizard.ApplicationKey))
            {
                ((WizardViewModel)DataContext).WizardPipemarkerViewModel =
                    ViewModelSource.Create<WizardPipemarkerViewModel>(() => new WizardPipemarkerViewModel());
                var pipemarkerWizardView = new WizardPipemarkerView
                {
                    DataContext = ((WizardViewModel)DataContext).WizardPipemarkerViewModel
                };
                pipemarkerWizardPage.Content = pipemarkerWizardView;
                formatSelectorPage.NextPage = pipemarkerWizardPage;
            }
            else if ("rackcabinetlocationkey".Equals(wizard.ApplicationKey))
            {
                ((WizardViewModel)DataContext).CabinetLocationViewModel =
                    ViewModelSource.Create<CabinetLocationViewModel>(() => new CabinetLocationViewModel());
                var rackCabinetWizardView = new CabinetLocationView
                {
                    DataContext = ((WizardViewModel)DataContext).CabinetLocationViewModel
                };
                rackCabinetWizardPage.Content = rackCabinetWizardView;
                formatSelectorPage.NextPage = rackCabinetWizardPage;
            }
            else
            {
                formatSelectorPage.NextPage = dataChoicePage;
            }

            // EscapeDataString percent-encodes the image name as one URI segment, so "Pipe
            // Marker.png" becomes "Pipe%20Marker.png" under the packed Wizards images folder. A
            // slash in the name would be encoded too, and a null Image makes EscapeDataString
            // throw.
            var url = Uri.EscapeDataString(wizard.Image);
            WizardImage.Source = new BitmapImage(new Uri("pack://application:,,,/BrilaRix;component/Resources/Images/Wizards/" + url, UriKind.Absolute));

            // Joins the criterion captions with ", ", so criteria "Size" and "Color" give a prompt
            // of the localized Select word followed by "Size, Color:".
            var criteriaString = "";
            var comma = "";
            foreach (var criteria in wizard.Criterias)
            {
                criteriaString = criteriaString + comma + criteria.Caption;
                comma = ", ";
            }

            Title.Content = wizard.Market + " / " + wizard.Application;
            Prompt.Content = $"{LocalizedResources.Select} {criteriaString}:";


        }



        /// <summary>
        /// Discards the current combos and format list and builds one required, non-editable combo
        /// per criterion of the given wizard, with every pick left empty; a null wizard keeps the
        /// existing layout.
        /// </summary>
        private void InitControl(Model.Wizard.Wizard wizard)
        {
	        if (wizard == null)
            {
                return;
            }

            _wizard = wizard;

            // Both lists are reset before the layout is rebuilt, so no combo or format from the
            // previous wizard survives into the cascade indexes.
            _comboList.Clear();
            ClearFormatCombo();

            CombosLayoutControl.DeleteChildren();

            var isFirst = true;
            var criteriaString = "";
            var comma = "";
            foreach (var criterion in wizard.Criterias)
            {
                //LayoutItems

                var lItem = new LayoutItem
                {
                    Label = criterion.Caption,
                    IsRequired = true
                };


                // The criterion rides in Tag; ComboValueChanged, CalculateCurrentConditions and
                // InitFormatsCombo read it back to key picks by criterion Id, while DisplayMember
                // shows each Choice's Text.
                var comboBoxEdit = new ComboBoxEdit
                {
                    IsTextEditable = false,
                    Tag = criterion
                };

                comboBoxEdit.EditValueChanged += ComboValueChanged;
                comboBoxEdit.DisplayMember = "Text";

                // Admin mode gives each combo "+" and "-" buttons bound to the view model's
                // property dialog commands, passing the criterion and its combo as a two-element
                // array.
                if (AppManager.Instance.AdminMode)
                {
                    var addButtonInfo = new ButtonInfo
                    {
                        Content = "+"
                    };
                    addButtonInfo.SetBinding(CommandButtonInfo.CommandProperty,
                        new Binding("AddWizardPropertyDialogCommand") { Source = DataContext });

                    addButtonInfo.CommandParameter = new object[] { criterion, comboBoxEdit };

                    comboBoxEdit.Buttons.Add(addButtonInfo);

                    var removeButtonInfo = new ButtonInfo
                    {
                        Content = "-"
                    };
                    removeButtonInfo.SetBinding(CommandButtonInfo.CommandProperty,
                        new Binding("RemoveWizardPropertyDialogCommand") { Source = DataContext });

                    removeButtonInfo.CommandParameter = new object[] { criterion, comboBoxEdit };

                    comboBoxEdit.Buttons.Add(removeButtonInfo);
                }

                lItem.Content = comboBoxEdit;

                CombosLayoutControl.Children.Add(lItem);


                criteriaString = criteriaString + comma + criterion.Caption;
                // Outside admin mode only the first combo is filled here; the rest stay empty
                // until a pick cascades into them. A choice is listed only if some response set
                // maps this criterion's Id to its Id. With sets {1:5,2:7} and {1:6,2:8}, criterion
                // 1 lists choices 5 and 6 but not an unused choice 9. Admin mode fills every combo
                // with every choice.
                if (isFirst || AppManager.Instance.AdminMode)
                {
                    foreach (var choice in criterion.Choices)
                    {
                        var rSet = wizard.ResponseSets.FirstOrDefault(x => x.Conditions.ContainsKey(criterion.Id) &&
                                                                            
                                                                            x.Conditions[criterion.Id].Equals(choice.Id));
	                    if (rSet != null || AppManager.Instance.AdminMode)
	                    {
		                    comboBoxEdit.Items.Add(choice);
	                    }
					}
				}

                _comboList.Add(comboBoxEdit);

				isFirst = false;
                comma = ", ";
            }

            // In predetermined-templates mode an image slot of at most 200 by 200 is appended
            // below the combos, and tplImage is replaced by the new Image so the format methods
            // draw into the visible one.
            if (LocalizedResources.WZ_UsePreDeterminedTpls.Equals(SelectedSafetySignsDataChoice))
            {
				//Add Image
				var imageLItem = new LayoutItem
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    HorizontalContentAlignment = HorizontalAlignment.Left,

                    Label = LocalizedResources.Image,
                    IsRequired = true
                };

                var panel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                };

                tplImage = new Image
                    {MaxWidth = 200, MaxHeight = 200};
                imageLItem.Content = tplImage;
                panel.Children.Add(imageLItem);

                if (AppManager.Instance.AdminMode)
				{
                    // The browse button passes the image control as its command parameter, and its
                    // IsEnabled follows the view model's SelectedFormat through
                    // IsEmptyBoolConverter.
                    var browseButton = new Button
                    {
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    };

                    browseButton.Content = LocalizedResources.Browse;
                    browseButton.SetBinding(ButtonBase.CommandProperty,
	                    new Binding("BrowseImageCommand") {Source = DataContext});
                    browseButton.CommandParameter = tplImage;
                    browseButton.SetBinding(IsEnabledProperty, new Binding("SelectedFormat")
                        {Source = DataContext, Converter = new IsEmptyBoolConverter()});

                    panel.Children.Add(browseButton);
                }

				CombosLayoutControl.Children.Add(panel);
            }

			// Called while every new combo is still empty, so the view model's CurrentConditions
			// ends up cleared and IsAddFormatsEnabled is re-raised.
			CalculateCurrentConditions();
        }

		
        /// <summary>
        /// Runs on each combo pick. Outside admin mode it refills the next combo from the response
        /// sets that match all picks up to this one. Once enough combos are set, it fills the
        /// format combo, then syncs CurrentConditions.
        /// </summary>
        private void ComboValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Ignores the EditValue resets made by ClearSubsequentCombos; without this, each reset
            // would rerun the cascade and the format fill partway through clearing.
            if (_isClearingCombos)
            {
                return;
            }

            var sourceCombo = (ComboBoxEdit)sender;
            var currentIndex = _comboList.IndexOf(sourceCombo);

            // The last combo has nothing to cascade into, and admin mode skips the cascade because
            // InitControl already filled every combo with every choice.
            if (currentIndex < _comboList.Count - 1 && !AppManager.Instance.AdminMode)
            {
                var nextIndex = currentIndex + 1;
                var nextCombo = _comboList[nextIndex];
                // Every later combo and the format list are emptied first, so a changed earlier
                // pick leaves no stale choices or part numbers below it.
                ClearSubsequentCombos(nextIndex);
                ClearFormatCombo();


                // In normal use each combo before nextIndex holds a value here, because a combo
                // only gets items after the one before it is picked. For example, a first pick of
                // choice 5 on criterion 1 gives {1:5}.
                var sequence = new Dictionary<int, int?>();
                for (var i = 0; i < nextIndex; i++)
                {
                    sequence[((Criterion)_comboList[i].Tag).Id] = ((Choice)_comboList[i].EditValue).Id;
                    
                }

                // Keeps the response sets whose Conditions contain every (criterion id, choice id)
                // pair picked so far. SequenceEqual against the intersection holds only when all
                // pairs are present in the same order, so for picks {1:5, 2:7}, a set with {1:5,
                // 2:7, 3:9} matches and one with {1:5, 2:8} does not.
                var set = _wizard.ResponseSets.Where(x =>
                            sequence.SequenceEqual(sequence.Intersect(x.Conditions)));

                // With the first pick {1:5} and sets {1:5,2:7}, {1:5,2:8} and {1:6,2:9}, the next
                // combo (criterion 2) gets choices 7 and 8, each only once because of the Contains
                // check.
                foreach (var responseSet in set)
                {
                    // A matching set with no condition for the next criterion throws
                    // KeyNotFoundException, and one whose choice Id is not among the criterion's
                    // Choices makes First throw; the empty catch skips such a set and goes on with
                    // the rest.
                    try
                    {
                        // Conditions are keyed by criterion.Id, as InitControl looks them up.
                        var criteria = (Criterion)nextCombo.Tag;
                        var value = responseSet.Conditions[criteria.Id];


                        var choice = criteria.Choices.First(x => x.Id == value);
                        if (!nextCombo.Items.Contains(choice))
                        {
                            nextCombo.Items.Add(choice);
                        }
                    }
                    catch
                    {
                        //ignored
                    }
                }
            }

            // A wizard with a single criterion has no second combo, which then reads as not picked.
            var currentSCombo = _comboList[0].EditValue;
            var currentWidth = _comboList.ElementAtOrDefault(1)?.EditValue;

            // Pipe markers only need the first two picks to query formats; material and colour
            // narrow the list later. The other wizards need every combo filled because
            // InitFormatsCombo casts every EditValue.
            if (_wizard.ApplicationKey == "pipemarkerkey" && currentSCombo != null && currentWidth != null)
            {
                // PipemarkerInitFormatsCombo reads combos 2 and 3 as well, so a pipe marker wizard
                // needs at least four criteria.
                PipemarkerInitFormatsCombo();
            }
            else if (_comboList.All(x => x.EditValue != null))
            {
                InitFormatsCombo();
            }
            // Runs after every pick, whether or not formats were filled, so the admin format
            // buttons' enabled state follows the picks.
            CalculateCurrentConditions();

        }

        /// <summary>
        /// Rebuilds the view model's CurrentConditions as criterion Id to choice Id for every combo
        /// with a pick, skipping empty ones. Picks in combos 0 and 2 only give two entries. It then
        /// raises IsAddFormatsEnabled so bindings on the admin format buttons reread it.
        /// </summary>
        private void CalculateCurrentConditions()
        {
            ((WizardViewModel)DataContext).CurrentConditions.Clear();
            for (var i = 0; i < _comboList.Count; i++)
            {
                if (_comboList[i].EditValue != null)
                {
                    ((WizardViewModel)DataContext).CurrentConditions[((Criterion)_comboList[i].Tag).Id] = ((Choice)_comboList[i].EditValue).Id;

                }
            }
            ((WizardViewModel) DataContext).RaisePropertyChanged(x => x.IsAddFormatsEnabled);
        }

        /// <summary>
        /// Empties every combo from nextIndex to the end; an index at or past the end does nothing.
        /// </summary>
        private void ClearSubsequentCombos(int nextIndex)
        {
            if (nextIndex < _comboList.Count)
            {
                // The flag makes ComboValueChanged ignore the EditValue resets below. The finally
                // clears it even if a reset throws, so later picks are not ignored.
                _isClearingCombos = true;
                try
                {
                    for (var i = nextIndex; i < _comboList.Count; i++)
                    {
                        var cbo = _comboList[i];
                        cbo.Items.Clear();
                        cbo.EditValue = null;
                        cbo.Text = null;
                    }
                }
                finally
                {
                    _isClearingCombos = false;
                }
            }
        }

        /// <summary>
        /// Empties the part-number list and its selection, so no format from an older pick stays
        /// selectable.
        /// </summary>
        private void ClearFormatCombo()
        {
            FormatComboBoxEdit.Items.Clear();
            FormatComboBoxEdit.EditValue = null;
            FormatComboBoxEdit.Text = null;
        }

        /// <summary>
        /// Keeps digits and dots, turns each comma into a dot and drops everything else, so "12,5
        /// mm" gives "12.5" and "abc" gives an empty string; rawInput must not be null.
        /// </summary>
        public string FormatStringForConversion(string rawInput)
        {
            var cleanedForConversion = "";

            for (var i = 0; i < rawInput.Length; i++)
            {
                switch (rawInput[i])
                {
                    //Allow Digits and decimals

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
                    case '.':
                        cleanedForConversion += rawInput[i].ToString();
                        break;
                    //Swap out commas for decimals
                    case ',':
                        cleanedForConversion += ".";
                        break;
                }
            }


            return cleanedForConversion;
        }

		/// <summary>
		/// Reads the width from the second combo's Choice text. A first character '4' searches
		/// names containing "400" and anything else searches "200", so "4 in" gives 400 and "2 in"
		/// gives 200. The text must not be empty. Each call opens a new session and keeps it in
		/// Session.
		/// </summary>
		public List<Format> FindFormatTypes(List<ComboBoxEdit> paramComboBox)
        {
            var currentSelectedValue = ((Choice)paramComboBox[1].EditValue).Text.ToString();
            var labelWidthSearch = currentSelectedValue[0] == '4' ? "400" : "200";
            
            Session = DbSessionProvider.Instance.OpenSession();
            // Only continuous-tape formats for printer types named "Thermal" or "Thermal
            // (Continuous Tape)" qualify; ToList runs the query so the result is materialized
            // before it is filtered in memory.
            return Session.Query<Format>().Include("PrinterType").Where(f => f.Name.Contains(labelWidthSearch)
                                   && f.MediaType.Name.Equals("Continuous Tape")
                            && (f.PrinterType.Name.Equals("Thermal") || f.PrinterType.Name.Equals("Thermal (Continuous Tape)"))).ToList();
        }

        /// <summary>
        /// Keeps, in their original order, the formats whose Description contains filterValue as an
        /// ordinal, case-sensitive substring. filterValue must be a string. For example,
        /// "Polyester" also keeps descriptions containing "Photoluminescent Polyester".
        /// </summary>
        private List<Format> Filter(object filterValue, List<Format> responseSet)
        {
            var resultList = new List<Format>();
            foreach (var format in responseSet)
            {
                var formatDescription = format.Description;
                var filterValueString = (string) filterValue;
                if (formatDescription.Contains(filterValueString))
                {
                    resultList.Add(format);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Maps an English material name to its shared Choice, and any other text returns null;
        /// each name in PopulateFormatTypes' material list has a case here.
        /// </summary>
        private Choice GetFormatChoice(string format)
        {
            switch (format)
            {
                case "Vinyl":
                    return FormatTypeChoice_Vinyl;
                case "Reflective":
                    return FormatTypeChoice_Reflective;
                case "Polyester":
                    return FormatTypeChoice_Polyester;
                case "Supertack":
                    return FormatTypeChoice_Supertack;
                case "Photoluminescent Polyester":
                    return FormatTypeChoice_Photoluminescent;
            }
            return null;
        }
        /// <summary>
        /// Each of the fifteen names in PopulateFormatTypes' color list has a case here, and any
        /// other text returns null.
        /// </summary>
        private Choice GetColorChoice(string color)
        {
            switch (color)
            {
                case "White":
                    return ColorChoice_White;
                case "Blue":
                    return ColorChoice_Blue;
                case "Green":
                    return ColorChoice_Green;
                case "Brown":
                    return ColorChoice_Brown;
                case "Yellow":
                    return ColorChoice_Yellow;
                case "Red":
                    return ColorChoice_Red;
                case "Orange":
                    return ColorChoice_Orange;
                case "Purple":
                    return ColorChoice_Purple;
                case "Gray":
                    return ColorChoice_Gray;
                case "Clear":
                    return ColorChoice_Clear;
                case "Black":
                    return ColorChoice_Black;
                case "Silver":
                    return ColorChoice_Silver;
                case "Aqua":
                    return ColorChoice_Aqua;
                case "Amber":
                    return ColorChoice_Amber;
                case "Gold":
                    return ColorChoice_Gold;
            }
            return null;
        }

        /// <summary>
        /// Returns a fresh English-to-translated map for the exact culture names es-ES, fr-FR,
        /// it-IT and de-DE, and null for any other culture, such as es-MX or en-US. Names missing
        /// from a map, such as Silver, Aqua, Amber, Gold or Photoluminescent Polyester, stay
        /// English in TranslateChoice.
        /// </summary>
        private Dictionary<string, string> InitTranslationDictionaries(string cultureString)
        {
            Dictionary<string,string> dictionary;
            switch(cultureString)
            {
                case "es-ES":
                    dictionary = new Dictionary<string, string>
                    {
                        //Colors
                        {"Yellow", "Amarillo"},
                        {"White", "Blanco"},
                        {"Brown", "Marrón"},
                        {"Green", "Verde"},
                        {"Clear", "Claro"},
                        {"Black", "Negro"},
                        {"Blue", "Azul"},
                        {"Red", "Rojo"},
                        {"Orange", "Naranja"},
                        {"Purple", "Morado"},
                        {"Gray", "Gris"},
                        //Format
                        {"Vinyl", "Vinilo"},
                        {"Polyester", "Poliéster"},
                        {"Supertack", "Supertack"},
                        {"Reflective", "Reflexivo"}
                    };
                    return dictionary;
                case "fr-FR":
                    dictionary = new Dictionary<string, string>
                    {
                        //Colors
                        {"Yellow", "Jaune"},
                        {"White", "Blanc"},
                        {"Brown", "Brun"},
                        {"Green", "Vert"},
                        {"Clear", "Clair"},
                        {"Black", "Noir"},
                        {"Blue", "Bleu"},
                        {"Red", "Rouge"},
                        {"Orange", "Orange"},
                        {"Purple", "Violet"},
                        {"Gray", "Gris"},
                        //Format
                        {"Vinyl", "Vinyle"},
                        {"Polyester", "Polyester"},
                        {"Supertack", "Supertack"},
                        {"Reflective", "Réfléchissant"}
                    };
                    return dictionary;
                case "it-IT":
                    dictionary = new Dictionary<string, string>
                    {
                        //Colors
                        {"Yellow", "Giallo"},
                        {"White", "Bianco"},
                        {"Brown", "Marrone"},
                        {"Green", "Verde"},
                        {"Clear", "Chiaro"},
                        {"Black", "Nero"},
                        {"Blue", "Blu"},
                        {"Red", "Rosso"},
                        {"Orange", "Arancia"},
                        {"Purple", "Viola"},
                        {"Gray", "Grigio"},
                        //Format
                        {"Vinyl", "Vinile"},
                        {"Polyester", "Poliestere"},
                        {"Supertack", "Supertack"},
                        {"Reflective", "Riflettente"}
                    };
                    return dictionary;
                case "de-DE":
                    dictionary = new Dictionary<string, string>
                    {
                        //Colors
                        {"Yellow", "Gelb"},
                        {"White", "Weiß"},
                        {"Brown", "Braun"},
                        {"Green", "Grün"},
                        {"Clear", "Klar"},
                        {"Black", "Schwarz"},
                        {"Blue", "Blau"},
                        {"Red", "Rot"},
                        {"Orange", "Orange"},
                        {"Purple", "Lila"},
                        {"Gray", "Grau"},
                        //Format
                        {"Vinyl", "Vinyl"},
                        {"Polyester", "Polyester"},
                        {"Supertack", "Supertack"},
                        {"Reflective", "Reflektierend"}
                    };
                    return dictionary;
                default:
                    dictionary = null;
                    return dictionary;
            }
        }

        /// <summary>
        /// Sets the shared Choice's Text to the current culture's translation of englishString, and
        /// returns that same instance. It falls back to englishString when the culture has no map
        /// or the word is not in it. Under de-DE, "Green" becomes "Grün", and every combo holding
        /// that instance shows the new text.
        /// </summary>
        private Choice TranslateChoice(bool isColor, string englishString, Choice refChoice)
        {
            var cultureString = System.Globalization.CultureInfo.CurrentCulture.Name;
            Dictionary<string, string> dictionary = InitTranslationDictionaries(cultureString);
            if (dictionary != null && dictionary.TryGetValue(englishString, out var translatedString))
            {
                refChoice.Text = translatedString;
            }
            else
            {
                refChoice.Text = englishString;
            }

            return refChoice;
        }

        /// <summary>
        /// Adds the translated color choices to colorComboBox and the material choices to
        /// formComboBox, skipping any already present; because one Choice instance is reused per
        /// name, an earlier add is found by Contains.
        /// </summary>
        private void AddChoices(List<string> colors, List<string> formatTypes, ComboBoxEdit colorComboBox, ComboBoxEdit formComboBox)
        {
            Choice choice;
            var cultureString = System.Globalization.CultureInfo.CurrentCulture.Name;
            foreach (var color in colors)
            {
                choice = GetColorChoice(color);
                choice = TranslateChoice(true, color, choice);
                if (!colorComboBox.Items.Contains(choice))
                {
                    colorComboBox.Items.Add(choice);
                }
            }
            foreach (var format in formatTypes)
            {
                choice = GetFormatChoice(format);
                choice = TranslateChoice(false, format, choice);
                if (!formComboBox.Items.Contains(choice))
                {
                    formComboBox.Items.Add(choice);
                }
            }
        }

        /// <summary>
        /// For each format, records the first color and the first material, in list order, whose
        /// name occurs in the Description, with each name kept only once overall. "Blue/White
        /// Vinyl" records Blue, which is listed before White, and Vinyl. The found names then go to
        /// the color and material combos.
        /// </summary>
        private void PopulateFormatTypes(List<Format> responseSetResult,
            ComboBoxEdit formTypes, ComboBoxEdit colorTypes)
        {
            var possibleColors = new List<string>() { "Blue", "White", "Green", "Brown", "Yellow", "Red",
                "Orange", "Purple", "Gray", "Clear", "Black", "Silver", "Aqua", "Amber", "Gold" };
            var possibleFormats = new List<string>() { "Vinyl", "Reflective", "Polyester", "Supertack", "Photoluminescent Polyester" };
            var foundColors = new List<string>();
            var foundFormats = new List<string>();
            foreach (var temp in responseSetResult)
            {
                var description = temp.Description;
                foreach (var i in possibleColors)
                {
                    if (description.Contains(i))
                    {
                        // The break stops at the first matching name whether or not it is new, so
                        // a format contributes at most one color and one material.
                        if (foundColors.Contains(i))
                        {
                            break;
                        }
                        foundColors.Add(i);
                        break;
                    }
                }
                foreach (var i in possibleFormats)
                {
                    if (description.Contains(i))
                    {
                        if (foundFormats.Contains(i))
                        {
                            break;
                        }
                        foundFormats.Add(i);
                        break;
                    }
                }
            }
            AddChoices(foundColors, foundFormats, colorTypes, formTypes);
        }


        /// <summary>
        /// Builds the pipe marker format list by querying thermal continuous-tape formats for the
        /// picked width. It narrows them by the picked material (combo 2) and color (combo 3) when
        /// set, refills those two combos from what remains, and lists each remaining format as a
        /// PartNumber.
        /// </summary>
        private void PipemarkerInitFormatsCombo()
        {
            var cultureString = System.Globalization.CultureInfo.CurrentCulture.Name;
            Dictionary<string, string> dictionary = InitTranslationDictionaries(cultureString);
            var responseSetResult = FindFormatTypes(_comboList);

            // The third and fourth combos are treated as material and color, matched against the
            // English names in PopulateFormatTypes.
            var formTypes = _comboList[2];
            var colorTypes = _comboList[3];

            FormatComboBoxEdit.Items.Clear();

            FormatComboBoxEdit.DisplayMember = "FormatKey";
            FormatComboBoxEdit.SelectedIndex = 0;

            

            // With no material picked, the combo's items are dropped so PopulateFormatTypes
            // rebuilds them from the query result; with one picked, its items stay and only
            // missing names are added later.
            if (formTypes.EditValue == null)
            {
                formTypes.Items.Clear();
            }
            else
            {
                // The shown text may be translated while descriptions hold English names, so it is
                // mapped back through the culture map: under fr-FR "Réfléchissant" becomes
                // "Reflective" before filtering, and unknown text is used as is.
                string formatString = ((Choice)formTypes.EditValue).Text.ToString();
                if (dictionary != null)
                {
                    formatString = dictionary.FirstOrDefault(translatedText => translatedText.Value == formatString).Key ?? formatString;
                }
                responseSetResult = Filter(formatString, responseSetResult);
            }

            if (colorTypes.EditValue == null)
            {
                colorTypes.Items.Clear();
            }
            else
            {
                string colorString = ((Choice)colorTypes.EditValue).Text.ToString();
                if (dictionary != null)
                {
                    colorString = dictionary.FirstOrDefault(translatedText => translatedText.Value == colorString).Key ?? colorString;
                }
                responseSetResult = Filter(colorString, responseSetResult);
            }

            // Runs after both filters, so with a material picked the color combo offers only
            // colors found in formats of that material.
            PopulateFormatTypes(responseSetResult, formTypes, colorTypes);

            if (tplImage !=null)
            {
                tplImage.Source = null;
            }

            if (responseSetResult != null)
            {
                foreach (var format in responseSetResult)
                {
                    // FormatName keeps the plain format name, while FormatKey, the shown text,
                    // becomes "Name (Description)", such as "F400 (Yellow Vinyl)".
                    var partNumber = new PartNumber();
                    partNumber.FormatKey = format.Name;
                    partNumber.FormatName = format.Name;
                    partNumber.FormatKey = partNumber.FormatKey + " (" + format.Description + ")";
                    FormatComboBoxEdit.Items.Add(partNumber);
                }
            }

            // With predetermined templates, the first listed format's template image is shown
            // right away, before any part number is selected.
            if (LocalizedResources.WZ_UsePreDeterminedTpls.Equals(SelectedSafetySignsDataChoice) &&
                FormatComboBoxEdit.Items.Count > 0)
            {
                WizardViewModel.UpdateTemplateImage(tplImage, (PartNumber)FormatComboBoxEdit.Items[0]);
            }

        }

        /// <summary>
        /// Runs only when every combo has a pick. It finds the first response set whose conditions
        /// are exactly those picks and lists that set's part numbers, or leaves the list empty when
        /// none matches.
        /// </summary>
        private void InitFormatsCombo()
        {
            IDictionary<int, int?> sequence = new Dictionary<int, int?>();
            for (int i = 0; i < _comboList.Count; i++)
            {
                sequence[((Criterion)_comboList[i].Tag).Id] = ((Choice)_comboList[i].EditValue).Id;

            }
            // Keys and values must match in enumeration order, so a set must hold exactly these
            // criteria in the same order. Picks {1:5,2:7} match {1:5,2:7} but not {1:5,2:7,3:9} or
            // {1:5,2:8}.
            var set = _wizard.ResponseSets.FirstOrDefault(x => x.Conditions.Keys.SequenceEqual(sequence.Keys) &&
                                                               x.Conditions.Values.SequenceEqual(sequence.Values));

            FormatComboBoxEdit.Items.Clear();
            FormatComboBoxEdit.DisplayMember = "FormatKey";
            FormatComboBoxEdit.SelectedIndex = 0;

            if (tplImage != null)
            {
                tplImage.Source = null;
            }

            if (set != null)
            {
                foreach (var partNumber in set.PartNumbers)
                {
                    FormatComboBoxEdit.Items.Add(partNumber);
                }
            }

            if (LocalizedResources.WZ_UsePreDeterminedTpls.Equals(SelectedSafetySignsDataChoice) && FormatComboBoxEdit.Items.Count>0)
            {
                WizardViewModel.UpdateTemplateImage(tplImage, (PartNumber)FormatComboBoxEdit.Items[0]);
            }
        }

        /// <summary>
        /// Pushes the selected PartNumber, or null when the list is cleared, to the view model's
        /// SelectedFormat. In predetermined-templates mode it then replaces the template image with
        /// that part number's template.
        /// </summary>
        private void FormatComboBoxEdit_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ((WizardViewModel)DataContext).SelectedFormat = (PartNumber)e.NewValue;
            if (tplImage != null)
            {
                tplImage.Source = null;
            }

            // The image is cleared before this check, so a null selection or any other data choice
            // leaves the slot empty.
            if (e.NewValue != null && Wizard != null && LocalizedResources.WZ_UsePreDeterminedTpls.Equals(SelectedSafetySignsDataChoice))
            {
                WizardViewModel.UpdateTemplateImage(tplImage, (PartNumber)e.NewValue);
            }
        }
        /// <summary>
        /// Adds admin "+" and "-" buttons to the format combo; WPF can raise Loaded more than once,
        /// and the Buttons.Count check keeps them from being added twice.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (AppManager.Instance.AdminMode && FormatComboBoxEdit.Buttons.Count == 0)
            {
                {
                    var addButtonInfo = new ButtonInfo
                    {
                        Content = "+"
                    };
                    addButtonInfo.SetBinding(CommandButtonInfo.CommandProperty,
                        new Binding("AddFormatWizardDialogCommand") { Source = DataContext });

                    addButtonInfo.CommandParameter = new object[] { this, FormatComboBoxEdit };

                    // Both buttons pass this control and the format combo, and their IsEnabled
                    // follows IsAddFormatsEnabled, which CalculateCurrentConditions re-raises
                    // after each pick.
                    addButtonInfo.SetBinding(IsEnabledProperty, new Binding("IsAddFormatsEnabled") { Source = DataContext});

                    FormatComboBoxEdit.Buttons.Add(addButtonInfo);

                    var removeButtonInfo = new ButtonInfo
                    {
                        Content = "-"
                    };
                    removeButtonInfo.SetBinding(CommandButtonInfo.CommandProperty,
                        new Binding("RemoveFormatWizardDialogCommand") { Source = DataContext });

                    removeButtonInfo.CommandParameter = new object[] { this, FormatComboBoxEdit };
                    removeButtonInfo.SetBinding(IsEnabledProperty, new Binding("IsAddFormatsEnabled") { Source = DataContext });

                    FormatComboBoxEdit.Buttons.Add(removeButtonInfo);
                }
            }
        }
    }
}
