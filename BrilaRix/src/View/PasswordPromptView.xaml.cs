using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for PasswordPromptView.xaml
    /// </summary>
    public partial class PasswordPromptView : UserControl
    {
        public PasswordPromptView()
        {
            InitializeComponent();
        }
    }
}
