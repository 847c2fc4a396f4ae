/*
 * Code-behind for a panel user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace BrilaRix.Components
{
    public partial class PlaceholderPropertiesPanel : UserControl
    {
        public PlaceholderPropertiesPanel()
        {
            InitializeComponent();
        }
    }
}
