/*
 * Code-behind that only loads the control's layout from its XAML.
 */
using System.Windows.Controls;

namespace BrilaRix.View;

/// <summary>
///     BarcodeView.xaml 的交互逻辑
/// </summary>
public partial class BarcodeView : UserControl
{
    public BarcodeView()
    {
        InitializeComponent();
    }
}
