/*
 * Code-behind for a user control whose one handler opens a button's context menu as a drop-down on
 * click.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for ImageFromWebView.xaml
    /// </summary>
    public partial class ImageFromWebView : UserControl
    {
        public ImageFromWebView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enables the menu, anchors it to the clicked button, places it below, then opens it. The
        /// sender must be a Button that has a ContextMenu.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsEnabled = true;
            (sender as Button).ContextMenu.PlacementTarget = (sender as Button);
            (sender as Button).ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            (sender as Button).ContextMenu.IsOpen = true;
        }
    }
}
