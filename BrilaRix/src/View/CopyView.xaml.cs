using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for CopyView.xaml
    /// </summary>
    public partial class CopyView : UserControl
    {
        public CopyView()
        {
            InitializeComponent();
        }
    }
}
