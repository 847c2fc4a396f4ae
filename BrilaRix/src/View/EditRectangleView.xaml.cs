/*
 * Code-behind for a user control; the constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace BrilaRix.View
{
	/// <summary>
	/// EditRectangleView.xaml 的交互逻辑
	/// </summary>
	public partial class EditRectangleView : UserControl
	{
		public EditRectangleView()
		{
			InitializeComponent();
		}
	}
}
