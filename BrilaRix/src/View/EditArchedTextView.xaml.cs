/*
 * Code-behind that refreshes an EditArchedTextViewModel's preview whenever a bound control
 * changes. Each handler forces the sender's binding to write its current value to the source
 * immediately, then calls UpdatePreviewImage. The two steps must stay in this order, or the
 * preview would be built from stale view-model values. A handler does nothing beyond the binding
 * write when the DataContext is a different type.
 */
using DevExpress.Xpf.Editors;
using BrilaRix.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrilaRix.View
{
    /// <summary>
    /// Логика взаимодействия для EditArchedTextView.xaml
    /// </summary>
    public partial class EditArchedTextView : UserControl
    {
        public EditArchedTextView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A color editor with no EditValue binding returns a null binding expression, so the write
        /// is skipped and only the preview refresh runs.
        /// </summary>
        private void OnColorChanged(object sender, EditValueChangedEventArgs e)
        {
            if (sender is BaseEdit baseEdit)
            {
                baseEdit.GetBindingExpression(BaseEdit.EditValueProperty)?.UpdateSource();
            }

            if (this.DataContext is EditArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }

        /// <summary>
        /// The slider writes on every value step, including those during a drag, so the preview is
        /// regenerated for each intermediate position.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sender is Slider slider)
            {
                slider.GetBindingExpression(Slider.ValueProperty)?.UpdateSource();
            }
            if (this.DataContext is EditArchedTextViewModel vm)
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

            if (this.DataContext is EditArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }
        /// <summary>
        /// TextBox.Text bindings default to updating the source on lost focus, so without this call
        /// the preview would lag behind typing until the box lost focus.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }

            if (this.DataContext is EditArchedTextViewModel vm)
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

            if (this.DataContext is EditArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }
        /// <summary>
        /// Takes plain RoutedEventArgs and does not read them; only the sender's EditValue binding
        /// matters.
        /// </summary>
        private void ComboBoxEdit_EditValueChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBoxEdit comboBoxEdit)
            {
                comboBoxEdit.GetBindingExpression(ComboBoxEdit.EditValueProperty)?.UpdateSource();
            }

            if (this.DataContext is EditArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }

        private void ToggleButton_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton toggleButton)
            {
                toggleButton.GetBindingExpression(ToggleButton.IsCheckedProperty)?.UpdateSource();
            }

            if (this.DataContext is EditArchedTextViewModel vm)
            {
                vm.UpdatePreviewImage();
            }
        }
    }
}
