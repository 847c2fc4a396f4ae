using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for DeleteLabelsView.xaml
    /// </summary>
    public partial class DeleteLabelsView : UserControl
    {
        public DeleteLabelsView()
        {
            InitializeComponent();
        }
    }
}
