using BrilaRix.ViewModel;

namespace BrilaRix.Controls.Wizards
{
    public partial class WizardDataPage
    {
        public WizardViewModel View
        {
            get { return (WizardViewModel)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        /// <summary>
        /// The wizard (market and application) whose data the page takes.
        /// </summary>
        public Model.Wizard.Wizard Wizard
        {
            get { return (Model.Wizard.Wizard)GetValue(WizardProperty); }
            set { SetValue(WizardProperty, value); }
        }

        /// <summary>
        /// The wizard control hosting the page.
        /// </summary>
        public Toolkit.Wizard WizardCtrl
        {
            get { return (Toolkit.Wizard)GetValue(WizardCtrlProperty); }
            set { SetValue(WizardCtrlProperty, value); }
        }

        /// <summary>
        /// The data choice made on the page before (text table, series, data import or TIA-606-B).
        /// </summary>
        public string SelectedDataChoice
        {
            get { return (string)GetValue(SelectedDataChoiceProperty); }
            set { SetValue(SelectedDataChoiceProperty, value); }
        }
    }
}
