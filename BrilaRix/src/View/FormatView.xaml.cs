using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for FormatView.xaml
    /// </summary>
    public partial class FormatView : UserControl
    {
        public FormatView()
        {
            InitializeComponent();
        }
    }
}
