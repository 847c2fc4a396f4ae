using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for LockView.xaml
    /// </summary>
    public partial class LockView : UserControl
    {
        public LockView()
        {
            // Loads the lock view's controls and bindings from its XAML file.
            InitializeComponent();
        }

    }
}
