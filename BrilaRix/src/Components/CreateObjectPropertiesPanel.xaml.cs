/*
 * Code-behind for a panel used when creating an object. Checking radioButton disables the width
 * and height editors and enables the non-printable checkbox, while the autosize checkbox follows
 * btnInline. Activating the width editor re-runs the same toggle logic.
 */
namespace BrilaRix.Components
{
    using DevExpress.Xpf.Editors;
    using BrilaRix.Model.LabelNs;
    using BrilaRix.Runtime;
    using BrilaRix.ViewModel;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Grid;

    public partial class CreateObjectPropertiesPanel : UserControl
    {
        /// <summary>
        /// A plain auto-property: setting it does not change ChbAutosize by itself, because only
        /// UpdateChbAutosize applies it.
        /// </summary>
        public Visibility AutosizeVisibilityMode { get; set; }
        public CreateObjectPropertiesPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads radioButton and btnInline directly instead of using the sender, so it can be
        /// called with null arguments. The null checks cover controls not yet assigned, for example
        /// when Checked fires during InitializeComponent.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (txtWidth != null)
                txtWidth.IsEnabled = !radioButton.IsChecked.Value;

            if (txtHeight != null)
                txtHeight.IsEnabled = !radioButton.IsChecked.Value;

            if (ChbNonPrintable != null)
            {
                ChbNonPrintable.IsEnabled = radioButton.IsChecked.Value;
                // Autosize depends only on btnInline, not on radioButton.
                ChbAutosize.IsEnabled = !btnInline.IsChecked.Value;

                // Uncheck `Non-Printable - checkbox` while it is disabled
                if (!radioButton.IsChecked.Value)
                {
                    ChbNonPrintable.EditValue = false;
                }
            }
        }

        private void txtWidth_EditorActivated(object sender, RoutedEventArgs e)
        {
            // Reuses the Checked handler to resync editor enablement from the current radio state.
            RadioButton_Checked(null, null);
        }

        private void UpdateChbAutosize()
        {
            if (ChbAutosize == null)
                return;

            // Returns early while the checkbox is not yet created.
            ChbAutosize.Visibility = AutosizeVisibilityMode;
        }
    }
}
