using BrilaRix.ViewModel;

namespace BrilaRix.Controls.Wizards
{
    public partial class WizardFormatSelector
    {
        /// <summary>
        /// The wizard (market and application) whose criteria and formats the page shows.
        /// </summary>
        public Model.Wizard.Wizard Wizard
        {
            get { return (Model.Wizard.Wizard)GetValue(WizardProperty); }
            set { SetValue(WizardProperty, value); }
        }

        /// <summary>
        /// The safety-sign way chosen on the page before: generate, or use predetermined templates.
        /// </summary>
        public string SelectedSafetySignsDataChoice
        {
            get { return (string)GetValue(SelectedSafetySignsDataChoiceProperty); }
            set { SetValue(SelectedSafetySignsDataChoiceProperty, value); }
        }

        /// <summary>
        /// The wizard control hosting the page.
        /// </summary>
        public Toolkit.Wizard WizardCtrl
        {
            get { return (Toolkit.Wizard)GetValue(WizardCtrlProperty); }
            set { SetValue(WizardCtrlProperty, value); }
        }

        public WizardViewModel View
        {
            get { return (WizardViewModel)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }
    }
}
