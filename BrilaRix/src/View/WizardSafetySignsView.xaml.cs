/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;
namespace BrilaRix.View
{
	public partial class WizardSafetySignsView : UserControl
	{
		public WizardSafetySignsView()
		{
			this.InitializeComponent();
		}
	}
}
