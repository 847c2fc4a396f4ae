// Stand-in for the DevExpress WPF navigation bar (DevExpress.Xpf.NavBar, not served here):
// NavBarControl is a WPF ItemsControl stacking its groups; NavBarGroup is a headered items control
// showing its Header above its items. Clicking an item makes its group the SelectedGroup and the
// item the SelectedItem; both can also be set from code or bound.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.NavBar
{
    public class NavBarControl : ItemsControl
    {
        public static readonly DependencyProperty SelectedGroupProperty = DependencyProperty.Register(
            nameof(SelectedGroup), typeof(object), typeof(NavBarControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(NavBarControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>The active group.</summary>
        public object SelectedGroup
        {
            get => GetValue(SelectedGroupProperty);
            set => SetValue(SelectedGroupProperty, value);
        }

        /// <summary>The selected item of a group.</summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            for (var element = e.OriginalSource as DependencyObject; element != null && element != this; element = Parent(element))
            {
                if (element is NavBarGroup group)
                {
                    SelectedGroup = group;
                    var container = group.ContainerFromElement(e.OriginalSource as DependencyObject);
                    if (container != null)
                        SelectedItem = group.ItemContainerGenerator.ItemFromContainer(container);
                    return;
                }
            }
        }

        private static DependencyObject Parent(DependencyObject element)
        {
            return element is Visual || element is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }
    }

    public class NavBarGroup : HeaderedItemsControl
    {
        private static readonly ControlTemplate GroupTemplate = BuildTemplate();

        public NavBarGroup()
        {
            Template = GroupTemplate;
        }

        private static ControlTemplate BuildTemplate()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            var header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            header.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 4, 4, 2));
            panel.AppendChild(header);
            panel.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            return new ControlTemplate(typeof(NavBarGroup)) { VisualTree = panel };
        }
    }
}
