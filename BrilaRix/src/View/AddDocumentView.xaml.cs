/*
 * Code-behind for a control that turns on partial grouping in its format grid and, when a button
 * is clicked, opens that button's context menu beneath it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;

namespace BrilaRix.View;

/// <summary>
///     Interaction logic for AddDocument.xaml
/// </summary>
public partial class AddDocumentView : UserControl
{
    public AddDocumentView()
    {
        InitializeComponent();
        ((TableView)FormatListView.View).AllowPartialGrouping = true;
    }

    /// <summary>
    /// A left click does not open a WPF context menu by itself, so this handler enables the menu,
    /// anchors it to the clicked button and opens it below.
    /// </summary>
    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
        (sender as Button).ContextMenu.IsEnabled = true;
        (sender as Button).ContextMenu.PlacementTarget = sender as Button;
        (sender as Button).ContextMenu.Placement = PlacementMode.Bottom;
        (sender as Button).ContextMenu.IsOpen = true;
    }
}
