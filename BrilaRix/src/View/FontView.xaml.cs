using System.Windows.Controls;

namespace BrilaRix.View;

/// <summary>
///     Interaction logic for FontView.xaml
/// </summary>
public partial class FontView : UserControl
{
    public FontView()
    {
        // Builds the font view's controls and bindings from its XAML markup.
        InitializeComponent();
    }
}
