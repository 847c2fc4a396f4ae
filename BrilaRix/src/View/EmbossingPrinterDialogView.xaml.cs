/*
 * A user control with no logic of its own; its constructor only loads the content defined in its
 * markup.
 */
using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for EmbossingPrinterDialogView.xaml
    /// </summary>
    public partial class EmbossingPrinterDialogView : UserControl
    {
        public EmbossingPrinterDialogView()
        {
            // Builds the control's elements from the markup; without this call the control stays
            // empty.
            InitializeComponent();
        }
    }
}
