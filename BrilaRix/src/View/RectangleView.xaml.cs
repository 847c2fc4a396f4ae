/*
 * Code-behind for a user control that only loads its markup-defined content.
 */
using System.Windows.Controls;

namespace BrilaRix.View
{
    public partial class RectangleView : UserControl
    {
        public RectangleView()
        {
            InitializeComponent();
        }
    }
}
