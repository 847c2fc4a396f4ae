using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for OpenLegacyFileView.xaml
    /// </summary>
    public partial class OpenLegacyFileView : UserControl
    {
        public OpenLegacyFileView()
        {
            InitializeComponent();
        }
    }
}
