/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Components
{
    public partial class EditPlaceholderDialog : UserControl
    {
        public EditPlaceholderDialog()
        {
            InitializeComponent();
        }
    }
}
