/*
 * Code-behind for a user control whose only work is loading its XAML layout through
 * InitializeComponent.
 */
using DevExpress.Xpf.Core.Native;
using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for ImageDataImportView.xaml
    /// </summary>
    public partial class ImageDataImportView : UserControl
    {
        public ImageDataImportView()
        {
            InitializeComponent();
        }
    }
}
