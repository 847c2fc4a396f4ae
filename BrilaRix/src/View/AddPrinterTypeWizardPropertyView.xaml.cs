/*
 * Loads this user control's XAML-declared content in its constructor and has no logic of its own.
 */
using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for AddPrinterTypeWizardPropertyView.xaml
    /// </summary>
    public partial class AddPrinterTypeWizardPropertyView : UserControl
    {
        public AddPrinterTypeWizardPropertyView()
        {
            InitializeComponent();
        }
    }
}
