/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;
namespace BrilaRix.View
{
	public partial class FavoriteFormatsView : UserControl
	{
		public FavoriteFormatsView()
		{
			this.InitializeComponent();
		}
	}
}
