/*
 * Code-behind for the extraction options page; it only loads the content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for ExtractionOptions.xaml
    /// </summary>
    public partial class ExtractionOptions : UserControl
    {
        public ExtractionOptions()
        {
            InitializeComponent();
        }
    }
}
