/*
 * Code-behind for a window whose constructor only loads its XAML-defined content via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for DataPreviewWindow.xaml
    /// </summary>
    public partial class DataPreviewWindow : Window
    {
        public DataPreviewWindow()
        {
            InitializeComponent();
        }
    }
}
