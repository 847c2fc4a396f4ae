/*
 * Code-behind for a user control; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;
namespace BrilaRix.View
{
	/// <summary>
	/// EditTextboxItemView.xaml 的交互逻辑
	/// </summary>
	public partial class EditTextboxItemView : UserControl
	{
		public EditTextboxItemView()
		{
			this.InitializeComponent();
		}
	}
}
