using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for CircleBorderView.xaml
    /// </summary>
    public partial class CircleBorderView : UserControl
    {
        public CircleBorderView()
        {
            InitializeComponent();
        }
    }
}
