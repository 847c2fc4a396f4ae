/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;
namespace BrilaRix.View
{
	public partial class WizardSafetySignsEditView : UserControl
	{
		public WizardSafetySignsEditView()
		{
			this.InitializeComponent();
		}
	}
}
