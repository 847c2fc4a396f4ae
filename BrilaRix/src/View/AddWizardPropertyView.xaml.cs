using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for AddWizardPropertyView.xaml
    /// </summary>
    public partial class AddWizardPropertyView : UserControl
    {
        public AddWizardPropertyView()
        {
            InitializeComponent();
        }
    }
}
