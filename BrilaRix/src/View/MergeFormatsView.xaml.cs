using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for MergeFormatsView.xaml
    /// </summary>
    public partial class MergeFormatsView : UserControl
    {
        public MergeFormatsView()
        {
            InitializeComponent();
        }
    }
}
