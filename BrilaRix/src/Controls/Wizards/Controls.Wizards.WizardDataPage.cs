/*
 * Hosts the data-entry step of a wizard and swaps its content whenever SelectedDataChoice changes.
 * Each choice creates a fresh view model on the WizardViewModel DataContext. For text table,
 * serialization and TIA-606-B, it embeds that view in DataGrid and makes the current page the last
 * one. For data import, it looks up the format in the database, shares one DataImportViewModel
 * across pages DI1 to DI3, and chains the current page to DI1. The DataContext must be a
 * WizardViewModel and WizardCtrl must be set before a choice is made.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using BrilaRix.Controls.Labels.DataImport;
using BrilaRix.Controls.Wizards.Toolkit;
using BrilaRix.Converters;
using BrilaRix.Model;
using BrilaRix.Model.Wizard;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Runtime.Utils;
using BrilaRix.View;
using BrilaRix.ViewModel;
using NHibernate;
using NHibernate.Linq;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for WizardDataPage.xaml
    /// </summary>
    public partial class WizardDataPage : UserControl
    {

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(WizardViewModel), typeof(WizardDataPage));

        public static readonly DependencyProperty WizardProperty =
          DependencyProperty.Register("Wizard", typeof(Model.Wizard.Wizard), typeof(WizardDataPage));


        public static readonly DependencyProperty WizardCtrlProperty =
          DependencyProperty.Register("WizardCtrl", typeof(Wizards.Toolkit.Wizard), typeof(WizardDataPage));

        public static readonly DependencyProperty SelectedDataChoiceProperty =
            DependencyProperty.Register("SelectedDataChoice", typeof(string), typeof(WizardDataPage));

        /// <summary>
        /// Opened in the constructor and released only in the finalizer, so it stays open for the
        /// whole lifetime of the page object and is used for the format lookup.
        /// </summary>
        private ISession Session;
        public WizardDataPage()
        {
            InitializeComponent();
            Session = DbSessionProvider.Instance.OpenSession();
        }

        /// <summary>
        /// Runs only when the object is garbage-collected, not when the control leaves the visual
        /// tree.
        /// </summary>
        ~WizardDataPage() {

            if(Session != null)
            {
                Session.Dispose();
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name.Equals("Wizard"))
            {
                InitControl((Model.Wizard.Wizard)e.NewValue);
            }
            else if (e.Property.Name.Equals("View"))
            {
                
            }
            else if (e.Property.Name.Equals("SelectedDataChoice"))
            {

                // Clearing first keeps at most one embedded view, so switching from text table to
                // serialization replaces the view instead of stacking both.
                DataGrid.Children.Clear();

                // Choices are matched against localized resource strings, so SelectedDataChoice
                // must come from the same resources. Only the TIA-606-B choice is compared as a
                // literal.
                if (BrilaRix.Resources.Localization.Controls.Resources.WZ_TextTable.Equals(SelectedDataChoice))
                {
                    ((WizardViewModel)DataContext).TextTableDataViewModel = ViewModelSource.Create(() => new TextTableDataViewModel());

                    TextTableDataView view = new TextTableDataView
                    {
                        DataContext = ((WizardViewModel)DataContext).TextTableDataViewModel
                    };

                    DataGrid.Children.Add(view);

                    // A null NextPage makes this the final wizard page, because the embedded view
                    // holds the data entry.
                    WizardCtrl.CurrentPage.NextPage = null;
                }
                else if(BrilaRix.Resources.Localization.Controls.Resources.WZ_Serialization.Equals(SelectedDataChoice))
                {
                    ((WizardViewModel)DataContext).SeriesViewModel = ViewModelSource.Create(() => new SeriesViewModel(null, null, 0, false));

                    SeriesView view = new SeriesView
                    {
                        DataContext = ((WizardViewModel)DataContext).SeriesViewModel
                    };

                    DataGrid.Children.Add(view);

                    WizardCtrl.CurrentPage.NextPage = null;

                }
                else if(BrilaRix.Resources.Localization.Controls.Resources.WZ_DataImport.Equals(SelectedDataChoice))
                {

                    // First throws if no Format has the selected name, and SelectedFormat must be
                    // non-null for the name to be read.
                    Format format = Session.Query<Format>().First(f => f.Name.Equals(((WizardViewModel)DataContext).SelectedFormat.FormatName));

                    ((WizardViewModel)DataContext).DataImportViewModel = ViewModelSource.Create(() => new DataImportViewModel(format));

                    var wp = WizardCtrl.GetWizardPageByName("DI1");

                    wp.DataContext = ((WizardViewModel)DataContext).DataImportViewModel;

                    var wp2 = WizardCtrl.GetWizardPageByName("DI2");
                    
                    wp2.DataContext = ((WizardViewModel)DataContext).DataImportViewModel;

                    // Binding CanSelectNextPage to Data through IsEmptyBoolConverter makes DI2's
                    // Next state follow the view model instead of being set once.
                    Binding binding = new Binding
                    {
                        Source = ((WizardViewModel)DataContext).DataImportViewModel,
                        Path = new PropertyPath("Data"),
                        Converter = new IsEmptyBoolConverter()
                    };

                    BindingOperations.SetBinding(wp2, WizardPage.CanSelectNextPageProperty, binding);

                    var wp3 = WizardCtrl.GetWizardPageByName("DI3");
                    wp3.DataContext = ((WizardViewModel)DataContext).DataImportViewModel;

                    // The cast requires DI3's content to be a DataImportPage3, and its ImportGrid
                    // is handed to the view model so the import can work on that grid.
                    DataImportPage3 page = (DataImportPage3)wp3.Content;

                    ((WizardViewModel)DataContext).DataImportViewModel.DataImportGrid = page.ImportGrid;

                    // Unlike the other choices, data import continues into the DI pages instead of
                    // ending the wizard here.
                    WizardCtrl.CurrentPage.NextPage = wp;
                }
                else if("TIA-606-B".Equals(SelectedDataChoice))
                {
                    ((WizardViewModel)DataContext).TiaViewModel = ViewModelSource.Create(() => new TIAViewModel());

                    // TIAView receives its view model and the Wizard through its constructor
                    // instead of through DataContext.
                    var view = new TIAView(((WizardViewModel)DataContext).TiaViewModel, this.Wizard);

                    DataGrid.Children.Add(view);

                    WizardCtrl.CurrentPage.NextPage = null;
                }

            }

            // The base call runs for every property after the choice-specific handling.
            base.OnPropertyChanged(e);
        }

        private void InitControl(Model.Wizard.Wizard wizard)
        {
        }
    }
}
