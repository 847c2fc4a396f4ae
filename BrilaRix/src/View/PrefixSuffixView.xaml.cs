using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for PrefixSuffixView.xaml
    /// </summary>
    public partial class PrefixSuffixView : UserControl
    {
        public PrefixSuffixView()
        {
            InitializeComponent();
        }
    }
}
