/*
 * Code-behind for a wizard mapping user control whose constructor only loads its XAML-defined
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for WizardSmartImportMappingPage.xaml
    /// </summary>
    public partial class WizardSmartImportMappingPage : UserControl
    {
        public WizardSmartImportMappingPage()
        {
            InitializeComponent();
        }
    }
}
