/*
 * Code-behind that keeps a preview in step with its controls. Each change handler first writes the
 * edited value from the control into its binding source, then asks the ArchedTextViewModel in the
 * DataContext to rebuild its preview image. The write must come first so the view model reads the
 * new value rather than the previous one. The handlers differ only in control type and bound
 * property.
 */
using DevExpress.Xpf.Editors;
using BrilaRix.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrilaRix.View
{
    /// <summary>
    /// Логика взаимодействия для ArchedTextView. xaml
    /// </summary>
    public partial class ArchedTextView : UserControl
    {
        public ArchedTextView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Color editor handler. If the control has no EditValue binding, the null-conditional
        /// skips the write and only the preview is refreshed.
        /// </summary>
        private void OnColorChanged(object sender, EditValueChangedEventArgs e)
        {
            if (sender is BaseEdit baseEdit)
            {
                baseEdit.GetBindingExpression(BaseEdit.EditValueProperty)?.UpdateSource();
            }

            // If the DataContext is not an ArchedTextViewModel (for example, still null), the
            // value is still written to the binding but no preview is rebuilt.
            if (this.DataContext is ArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }

        /// <summary>
        /// ValueChanged fires for each step of a drag, so the view model receives every
        /// intermediate value and rebuilds the preview each time.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sender is Slider slider)
            {
                slider.GetBindingExpression(Slider.ValueProperty)?.UpdateSource();
            }
            if (this.DataContext is ArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }
        private void TextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (sender is BaseEdit baseEdit)
            {
                baseEdit.GetBindingExpression(BaseEdit.EditValueProperty)?.UpdateSource();
            }

            if (this.DataContext is ArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }
        /// <summary>
        /// TextBox.Text bindings write back on focus loss by default, so this explicit UpdateSource
        /// lets each keystroke reach the view model before the refresh.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }

            if (this.DataContext is ArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }
        private void RadioButton_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton radio)
            {
                radio.GetBindingExpression(RadioButton.IsCheckedProperty)?.UpdateSource();
            }

            if (this.DataContext is ArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }
        private void ComboBoxEdit_EditValueChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBoxEdit comboBoxEdit)
            {
                comboBoxEdit.GetBindingExpression(ComboBoxEdit.EditValueProperty)?.UpdateSource();
            }

            if (this.DataContext is ArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }

        /// <summary>
        /// Covers both checked and unchecked changes, because IsChecked is written back whichever
        /// way it flips.
        /// </summary>
        private void ToggleButton_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton toggleButton)
            {
                toggleButton.GetBindingExpression(ToggleButton.IsCheckedProperty)?.UpdateSource();
            }

            if (this.DataContext is ArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }
    }
}
