/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace BrilaRix.Components
{
    public partial class PrinterTypeAdditionalActionPanel : UserControl
    {
        public PrinterTypeAdditionalActionPanel()
        {
            InitializeComponent();
        }
    }
}
