/*
 * Code-behind for a dialog user control that only loads its XAML layout; the class carries
 * DevExpress's POCOViewModel attribute.
 */
using DevExpress.Mvvm.DataAnnotations;
using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for EmbosserErrorDialogView.xaml
    /// </summary>
    [POCOViewModel]
    public partial class EmbosserErrorDialogView : UserControl
    {
        public EmbosserErrorDialogView()
        {
            InitializeComponent();
        }
    }
}
