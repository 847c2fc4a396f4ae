using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View;

/// <summary>
///     Interaction logic for CustomMessageBoxView.xaml
/// </summary>
public partial class CustomMessageBoxView : UserControl
{
    /// <summary>
    ///     Constructor
    /// </summary>
    public CustomMessageBoxView()
    {
        // Loads the message box layout and bindings from the XAML markup.
        InitializeComponent();
    }
}
