namespace BrilaRix.Controls.Wizards
{
    public partial class WizardSafetySignsChoiceSelector
    {
        /// <summary>
        /// The wizard control hosting the page.
        /// </summary>
        public Toolkit.Wizard WizardCtrl
        {
            get { return (Toolkit.Wizard)GetValue(WizardCtrlProperty); }
            set { SetValue(WizardCtrlProperty, value); }
        }

        /// <summary>
        /// The wizard whose image and title the page shows.
        /// </summary>
        public Model.Wizard.Wizard Wizard
        {
            get { return (Model.Wizard.Wizard)GetValue(WizardProperty); }
            set { SetValue(WizardProperty, value); }
        }

        /// <summary>
        /// The safety-sign way chosen: generate, or use predetermined templates.
        /// </summary>
        public string SelectedSafetySignDataChoice
        {
            get { return (string)GetValue(SelectedSafetySignDataChoiceProperty); }
            set { SetValue(SelectedSafetySignDataChoiceProperty, value); }
        }
    }
}
