using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for InsertLabelsView.xaml
    /// </summary>
    public partial class InsertLabelsView : UserControl
    {
        public InsertLabelsView()
        {
            InitializeComponent();
        }
    }
}
