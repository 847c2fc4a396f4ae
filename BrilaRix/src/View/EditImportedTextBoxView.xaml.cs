using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View;

/// <summary>
/// EditImportedTexBoxView.xaml 的交互逻辑
/// </summary>
public partial class EditImportedTextBoxView : UserControl
{
    /// <summary>
    /// Constructor
    /// </summary>
    public EditImportedTextBoxView()
    {
        // Builds the imported text box editor from its XAML markup.
        InitializeComponent();
    }
}
