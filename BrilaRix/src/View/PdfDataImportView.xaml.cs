/*
 * Code-behind for a user control that only loads its XAML layout, with no logic added.
 */
using DevExpress.Xpf.Core.Native;
using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for PdfDataImportView.xaml
    /// </summary>
    public partial class PdfDataImportView : UserControl
    {
        public PdfDataImportView()
        {
            InitializeComponent();
        }
    }
}
