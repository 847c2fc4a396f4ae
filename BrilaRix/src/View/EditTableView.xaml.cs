/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
namespace BrilaRix.View
{
	public partial class EditTableView : UserControl
	{
		public EditTableView()
		{
			this.InitializeComponent();
		}
	}
}
