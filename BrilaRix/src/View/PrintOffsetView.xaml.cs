using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for PrintOffsetView.xaml
    /// </summary>
    public partial class PrintOffsetView : UserControl
    {
        public PrintOffsetView()
        {
            InitializeComponent();
        }
    }
}
