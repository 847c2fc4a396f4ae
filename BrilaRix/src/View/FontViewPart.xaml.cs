using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for FontViewPart.xaml
    /// </summary>
    public partial class FontViewPart : UserControl
    {
        public FontViewPart()
        {
            // Creates the font part controls defined in the accompanying XAML markup.
            InitializeComponent();
        }
    }
}
