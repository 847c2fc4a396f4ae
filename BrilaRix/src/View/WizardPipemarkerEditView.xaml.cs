/*
 * Code-behind for a user control; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;
namespace BrilaRix.View
{
	/// <summary>
	/// WizardPipemarkerEditView.xaml 的交互逻辑
	/// </summary>
	public partial class WizardPipemarkerEditView : UserControl
	{
		public WizardPipemarkerEditView()
		{
			this.InitializeComponent();
		}
	}
}
