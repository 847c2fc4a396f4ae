using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for ResolvingInputsView.xaml
    /// </summary>
    public partial class ResolvingInputsView : UserControl
    {
        public ResolvingInputsView()
        {
            InitializeComponent();
        }
    }
}
