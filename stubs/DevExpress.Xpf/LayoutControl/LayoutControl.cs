// Stand-in for the DevExpress WPF layout controls (DevExpress.Xpf.LayoutControl, not served here):
// LayoutGroup and LayoutControl stack their children (WPF StackPanel, Orientation as set);
// LayoutItem shows a Label to the left of its Content, marked with '*' when IsRequired.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>
    /// Derives from the WPF StackPanel, so children are only stacked in order. DevExpress's
    /// LayoutGroup is its own panel type, not a StackPanel, and arranges its items itself.
    /// </summary>
    public class LayoutGroup : StackPanel
    {
        /// <summary>Removes all children.</summary>
        public void DeleteChildren()
        {
            Children.Clear();
        }
    }

    public class LayoutControl : LayoutGroup
    {
    }

    public class LayoutItem : ContentControl
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            nameof(Label), typeof(object), typeof(LayoutItem), new PropertyMetadata(null));

        public static readonly DependencyProperty IsRequiredProperty = DependencyProperty.Register(
            nameof(IsRequired), typeof(bool), typeof(LayoutItem), new PropertyMetadata(false));

        private static readonly ControlTemplate LabelledTemplate = BuildTemplate();

        public LayoutItem()
        {
            Template = LabelledTemplate;
            Margin = new Thickness(0, 2, 0, 2);
        }

        public object Label
        {
            get => GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public bool IsRequired
        {
            get => (bool)GetValue(IsRequiredProperty);
            set => SetValue(IsRequiredProperty, value);
        }

        private static ControlTemplate BuildTemplate()
        {
            var row = new FrameworkElementFactory(typeof(DockPanel));

            var label = new FrameworkElementFactory(typeof(ContentPresenter));
            label.SetValue(DockPanel.DockProperty, Dock.Left);
            label.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            label.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 2, 0));
            label.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(Label)) { RelativeSource = RelativeSource.TemplatedParent });

            var required = new FrameworkElementFactory(typeof(TextBlock));
            required.SetValue(DockPanel.DockProperty, Dock.Left);
            required.SetValue(TextBlock.TextProperty, "*");
            required.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            required.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 6, 0));
            required.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(IsRequired))
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter()
            });

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(FrameworkElement.HorizontalAlignmentProperty, new Binding(nameof(HorizontalContentAlignment)) { RelativeSource = RelativeSource.TemplatedParent });
            content.SetBinding(FrameworkElement.VerticalAlignmentProperty, new Binding(nameof(VerticalContentAlignment)) { RelativeSource = RelativeSource.TemplatedParent });

            row.AppendChild(label);
            row.AppendChild(required);
            row.AppendChild(content);
            return new ControlTemplate(typeof(LayoutItem)) { VisualTree = row };
        }
    }
}
