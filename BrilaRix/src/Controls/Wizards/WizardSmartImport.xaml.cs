/*
 * Code-behind for a wizard user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for WizardSmartImport.xaml
    /// </summary>
    public partial class WizardSmartImport : UserControl
    {
        public WizardSmartImport()
        {
            InitializeComponent();
        }
    }
}
