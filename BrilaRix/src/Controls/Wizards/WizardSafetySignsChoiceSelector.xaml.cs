/*
 * Keeps a wizard page in step with its dependency properties: setting Wizard fills the title and
 * image, and setting SelectedSafetySignDataChoice relinks which page follows the current one. Both
 * reactions run in OnPropertyChanged before the base handler. The choice step needs WizardCtrl set
 * first, since it looks pages up by name on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using BrilaRix.Controls.Wizards.Toolkit;
using BrilaRix.Model.Wizard;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Runtime.Utils;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for WizardSafetySignsChoiceSelector.xaml
    /// </summary>
    public partial class WizardSafetySignsChoiceSelector
    {
		/// <summary>
		/// Wizard control whose pages InitNextPage looks up and whose current page it relinks.
		/// </summary>
		public static readonly DependencyProperty WizardCtrlProperty =
           DependencyProperty.Register("WizardCtrl", typeof(Toolkit.Wizard), typeof(WizardSafetySignsChoiceSelector));

		public static readonly DependencyProperty WizardProperty =
			DependencyProperty.Register("Wizard", typeof(Model.Wizard.Wizard), typeof(WizardSafetySignsChoiceSelector));

		/// <summary>
		/// Compared with localized resource strings, so a choice only takes effect when it equals
		/// the text for the current culture.
		/// </summary>
		public static readonly DependencyProperty SelectedSafetySignDataChoiceProperty =
		DependencyProperty.Register("SelectedSafetySignDataChoice", typeof(string), typeof(WizardSafetySignsChoiceSelector));

		public WizardSafetySignsChoiceSelector()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Déclenché lorsque l'on change de propriété
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			if ("Wizard".Equals(e.Property.Name))
			{
				this.InitControl((Model.Wizard.Wizard)e.NewValue);
			}

			if ("SelectedSafetySignDataChoice".Equals(e.Property.Name))
			{
				this.InitNextPage((string)e.NewValue);
			}

			base.OnPropertyChanged(e);
		}

		/// <summary>
		/// Init le titre et l'image du wizard
		/// </summary>
		/// <param name="wizard"></param>
		private void InitControl(Model.Wizard.Wizard wizard)
		{
			// A null wizard leaves the previous title and image in place.
			if (wizard == null)
			{
				return;
			}

			// A market "A" and application "B" show as "A / B".
			Title.Content = wizard.Market + " / " + wizard.Application;

			// Escaping keeps spaces and reserved characters in the image name from breaking the
			// pack URI, so "a b.png" becomes "a%20b.png".
			var file = System.Uri.EscapeDataString(wizard.Image);
			WizardImage.Source = new BitmapImage(new Uri($"pack://application:,,,/BrilaRix;component/Resources/Images/Wizards/{file}", UriKind.Absolute));
		}

		/// <summary>
		/// Init la page suivante du wizard
		/// </summary>
		/// <param name="choice"></param>
		private void InitNextPage(string choice)
		{
			var nextPage = WizardCtrl.GetWizardPageByName("SafetySignsFormatSelector");
			var predefinedTplPage = WizardCtrl.GetWizardPageByName("SafetySignsFormatTplSelector");

			// A choice matching neither resource text leaves NextPage unchanged.
			if (BrilaRix.Resources.Localization.Controls.Resources.WZ_SignGenerationWizard.Equals(choice))
			{
				this.WizardCtrl.CurrentPage.NextPage = nextPage;
				return;
			}

			if (BrilaRix.Resources.Localization.Controls.Resources.WZ_UsePreDeterminedTpls.Equals(choice))
			{
				this.WizardCtrl.CurrentPage.NextPage = predefinedTplPage;
				// Blocks moving past the template page until something sets this back to true.
				predefinedTplPage.CanSelectNextPage = false;
			}
		}
    }
}
