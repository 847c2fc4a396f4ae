/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace BrilaRix.Components
{
    /// <summary>
    /// BarcodeAdvancedProperties.xaml 的交互逻辑
    /// </summary>
    public partial class BarcodeAdvancedProperties : UserControl
    {
        public BarcodeAdvancedProperties()
        {
            InitializeComponent();
        }
    }
}
