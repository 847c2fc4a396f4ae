using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for PrintAlignView.xaml
    /// </summary>
    public partial class PrintAlignView : UserControl
    {
        public PrintAlignView()
        {
            InitializeComponent();
        }
    }
}
