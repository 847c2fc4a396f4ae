/*
 * Code-behind that only builds the control from its XAML markup and adds no behavior of its own.
 */
using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// Interaction logic for FindLabelsWithOverflowView.xaml
    /// </summary>
    public partial class FindLabelsWithOverflowView : UserControl
    {
        public FindLabelsWithOverflowView()
        {
            InitializeComponent();
        }

    }
}
