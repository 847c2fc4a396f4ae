using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for PrintFeatureDialogView.xaml
    /// </summary>
    public partial class PrintFeatureDialogView : UserControl
    {
        public PrintFeatureDialogView()
        {
            InitializeComponent();
        }
    }
}
