// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Editors, not served here): lays out an
// editor's Buttons in a strip at its right edge. The editor keeps its own template on the left and
// adds the strip as an extra visual child, measuring and arranging through this helper.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Editors.Helpers
{
    public sealed class EditorButtonsHost
    {
        private readonly StackPanel _strip = new StackPanel { Orientation = Orientation.Horizontal };

        public EditorButtonsHost()
        {
            Buttons = new ButtonInfoCollection();
            Buttons.CollectionChanged += OnButtonsChanged;
        }

        public ButtonInfoCollection Buttons { get; }

        /// <summary>The strip the owning editor adds as its last visual child.</summary>
        public Visual Strip => _strip;

        private void OnButtonsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _strip.Children.Clear();
            foreach (var button in Buttons)
            {
                if (button.Parent is Panel oldPanel && oldPanel != _strip)
                    oldPanel.Children.Remove(button);
                _strip.Children.Add(button);
            }
            _strip.InvalidateMeasure();
            (VisualTreeHelper.GetParent(_strip) as UIElement)?.InvalidateMeasure();
        }

        /// <summary>Measures the strip and returns the size left for the editor's own template.</summary>
        public Size MeasureStrip(Size constraint)
        {
            _strip.Measure(new Size(double.PositiveInfinity, constraint.Height));
            return new Size(Math.Max(0, constraint.Width - _strip.DesiredSize.Width), constraint.Height);
        }

        /// <summary>Adds the strip to the size the editor's template wants.</summary>
        public Size CombineDesired(Size templateDesired)
        {
            return new Size(templateDesired.Width + _strip.DesiredSize.Width,
                Math.Max(templateDesired.Height, _strip.DesiredSize.Height));
        }

        /// <summary>The size left for the editor's template once the strip takes its width.</summary>
        public Size TemplateArrangeSize(Size finalSize)
        {
            return new Size(Math.Max(0, finalSize.Width - _strip.DesiredSize.Width), finalSize.Height);
        }

        /// <summary>Places the strip at the right edge.</summary>
        public void ArrangeStrip(Size finalSize)
        {
            double width = Math.Min(_strip.DesiredSize.Width, finalSize.Width);
            _strip.Arrange(new Rect(finalSize.Width - width, 0, width, finalSize.Height));
        }
    }
}
