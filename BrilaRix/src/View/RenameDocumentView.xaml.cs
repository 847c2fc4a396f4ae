using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for RenameDocumentView.xaml
    /// </summary>
    public partial class RenameDocumentView : UserControl
    {
        public RenameDocumentView()
        {
            InitializeComponent();
        }
    }
}
