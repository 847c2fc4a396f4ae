// Stand-in for the DevExpress WPF ribbon (DevExpress.Xpf.Ribbon, not served here): RibbonControl is
// a WPF ItemsControl laying out its items (pages, groups or buttons) in a row.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Ribbon
{
    public class RibbonControl : ItemsControl
    {
        public RibbonControl()
        {
            var panel = new FrameworkElementFactory(typeof(WrapPanel));
            panel.SetValue(WrapPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }
    }
}
