/*
 * Code-behind that loads the layout and hides the non-printable check box on the embedded
 * object-properties panel.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View;

/// <summary>
/// CommonObjectPropertiesView.xaml 的交互逻辑
/// </summary>
public partial class CommonObjectPropertiesView : UserControl
{
    public CommonObjectPropertiesView()
    {
        InitializeComponent();
        this.objectPropertiesPanel.NonPrintableCheckEdit.Visibility = Visibility.Hidden;
    }
}
