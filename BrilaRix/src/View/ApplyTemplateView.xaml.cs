using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for ApplyTemplateView.xaml
    /// </summary>
    public partial class ApplyTemplateView : UserControl
    {
        public ApplyTemplateView()
        {
            InitializeComponent();
        }
    }
}
