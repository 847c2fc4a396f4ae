namespace BrilaRix.Controls.Wizards
{
    public partial class WizardApplicationSelector
    {
        /// <summary>
        /// The wizard (market and application) chosen on the page.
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
    }
}
