namespace BrilaRix.Controls.Wizards
{
    public partial class WizardDataChoiceSelector
    {
        /// <summary>
        /// The wizard whose image and title the page shows.
        /// </summary>
        public Model.Wizard.Wizard Wizard
        {
            get { return (Model.Wizard.Wizard)GetValue(WizardProperty); }
            set { SetValue(WizardProperty, value); }
        }

        /// <summary>
        /// The format chosen on the page before.
        /// </summary>
        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }
    }
}
