using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for PrintProjectDialogView.xaml
    /// </summary>
    public partial class PrintProjectDialogView : UserControl
    {
        public PrintProjectDialogView()
        {
            InitializeComponent();
        }
    }
}
