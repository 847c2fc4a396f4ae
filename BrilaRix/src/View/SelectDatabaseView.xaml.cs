/*
 * Code-behind for a list view that opens a button's context menu below the button and hands a
 * double-clicked list entry to its SelectDatabaseViewModel.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for SelectDatabaseView.xaml
    /// </summary>
    public partial class SelectDatabaseView : UserControl
    {
        public SelectDatabaseView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender must be a Button that has a ContextMenu. The menu is anchored to the button
        /// and placed at its bottom edge before it opens.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsEnabled = true;
            (sender as Button).ContextMenu.PlacementTarget = (sender as Button);
            (sender as Button).ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reads the list's current selection rather than the sender, so the item passed on is
            // whatever ImageListBox has selected.
            var item = this.ImageListBox.SelectedItem;
            if (this.DataContext is ViewModel.SelectDatabaseViewModel vm)
            {
                try
                {
                    vm.OnItemDoubleClicked(item);
                    // Closes the hosting window only after the view model accepts the item. If
                    // OnItemDoubleClicked throws, the empty catch swallows the exception and the
                    // window stays open.
                    Window.GetWindow(this)?.Close();
                }
                catch { }
            }
        }
    }
}
