using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for AddLegendView.xaml
    /// </summary>
    public partial class AddLegendView : UserControl
    {
        public AddLegendView()
        {
            InitializeComponent();
        }
    }
}
