/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;
namespace BrilaRix.View
{
	public partial class WizardPipemarkerSearchView : UserControl
	{
		public WizardPipemarkerSearchView()
		{
			this.InitializeComponent();
		}
	}
}
