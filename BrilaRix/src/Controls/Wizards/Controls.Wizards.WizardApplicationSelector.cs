/*
 * Lets the user pick an application on a wizard page and routes the wizard's page flow from that
 * choice. When the Wizard property is set, InitControl looks up three pages on WizardCtrl by name
 * and sets which page follows AppSelector. Because of this, WizardCtrl must be set before Wizard.
 * Double-clicking a list item advances the wizard the same way the Next command does.
 */
using BrilaRix.Controls.Wizards.Toolkit;
using BrilaRix.Runtime.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for WizardApplicationSelector.xaml
    /// </summary>
    public partial class WizardApplicationSelector : UserControl
    {

        public static readonly DependencyProperty WizardProperty =
            DependencyProperty.Register("Wizard", typeof(Model.Wizard.Wizard), typeof(WizardApplicationSelector));


        public static readonly DependencyProperty WizardCtrlProperty =
            DependencyProperty.Register("WizardCtrl", typeof(Wizards.Toolkit.Wizard), typeof(WizardApplicationSelector));

        public WizardApplicationSelector()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only a change of Wizard re-routes the flow, and a null Wizard leaves the current
            // routing unchanged.
            if (e.Property.Name.Equals("Wizard"))
            {
                InitControl((Model.Wizard.Wizard)e.NewValue);
            }

            base.OnPropertyChanged(e);
        }

        private void InitControl(Model.Wizard.Wizard wizard)
        {
            if (wizard == null)
            {
                return;
            }

            var appSelectorPage = WizardCtrl.GetWizardPageByName("AppSelector");
            var formatSelectorPage = WizardCtrl.GetWizardPageByName("FormatSelector");
            var safetySignSelectorPage = WizardCtrl.GetWizardPageByName("SafetySignMethodChoicePage");

            // The static object.Equals compares the string case-sensitively, so only an exact
            // "safetysignskey" leads to the safety-sign method page, and any other key, including
            // null, leads to the format selector.
            appSelectorPage.NextPage = Equals("safetysignskey", wizard.ApplicationKey) ? safetySignSelectorPage : formatSelectorPage;
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Both arguments are null because the command handler is called directly rather than
            // through a routed command.
            WizardCtrl.ExecuteSelectNextPage(null, null);
        }
    }
}
