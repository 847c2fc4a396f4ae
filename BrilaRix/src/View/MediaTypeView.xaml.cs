/*
 * Code-behind that just loads the layout defined in XAML and has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View
{
    /// <summary>
    /// MediaTypeView.xaml 的交互逻辑
    /// </summary>
    public partial class MediaTypeView : UserControl
    {
        public MediaTypeView()
        {
            InitializeComponent();
        }
    }
}
