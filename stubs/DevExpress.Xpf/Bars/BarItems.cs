// Stand-in for the DevExpress WPF bars (DevExpress.Xpf.Bars, not served here): toolbar items as
// plain WPF controls. BarEditItem hosts an editor and raises EditValueChanged (with itself as the
// source) when its EditValue changes; BarCheckItem is a toggle button (IsChecked true, false or
// null); BarButtonGroup holds several buttons and remembers, as SectorIndex, which one was clicked.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Bars
{
    public class BarEditItem : ContentControl
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(BarEditItem),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BarEditItem)d).RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, e.OldValue, e.NewValue))));

        public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanged", RoutingStrategy.Bubble, typeof(EditValueChangedEventHandler), typeof(BarEditItem));

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public event EditValueChangedEventHandler EditValueChanged
        {
            add => AddHandler(EditValueChangedEvent, value);
            remove => RemoveHandler(EditValueChangedEvent, value);
        }

        /// <summary>An editor put in the item shares the item's EditValue.</summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (oldContent is DependencyObject oldEditor)
                BindingOperations.ClearBinding(oldEditor, BaseEdit.EditValueProperty);
            if (newContent is BaseEdit || newContent is ComboBoxEdit || newContent is CheckEdit)
                BindingOperations.SetBinding((DependencyObject)newContent, BaseEdit.EditValueProperty,
                    new Binding(nameof(EditValue)) { Source = this, Mode = BindingMode.TwoWay });
        }
    }

    public class BarCheckItem : ToggleButton
    {
    }

    public class BarButtonGroup : ItemsControl
    {
        public BarButtonGroup()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnItemClick));
        }

        /// <summary>The position of the button clicked last, or -1.</summary>
        public int SectorIndex { get; private set; } = -1;

        private void OnItemClick(object sender, RoutedEventArgs e)
        {
            var container = ContainerFromElement((DependencyObject)e.OriginalSource);
            int index = container == null ? -1 : ItemContainerGenerator.IndexFromContainer(container);
            if (index < 0 && e.OriginalSource is DependencyObject element)
                index = Items.IndexOf(element);
            if (index >= 0)
                SectorIndex = index;
        }
    }
}
