/*
 * Code-behind for a user control that copies the selected grid entry's string value into the
 * caption of the view model's managed object whenever the grid selection changes.
 */
namespace BrilaRix.Components
{
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using BrilaRix.ViewModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class BarcodeImportPreview : UserControl
    {
        public BarcodeImportPreview()
        {
            InitializeComponent();
        }

        private void GridControl_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // The caption is only written when the DataContext is a BarcodeViewModel that has both
            // a selection and a managed object; otherwise it is left unchanged.
            if (DataContext is BarcodeViewModel &&
                    (DataContext as BarcodeViewModel).SelectedData != null &&
                    (DataContext as BarcodeViewModel).ManagedObject != null)
            {
                (DataContext as BarcodeViewModel).ManagedObject.Caption = (DataContext as BarcodeViewModel).SelectedData.StringValue;
            }
        }

    }
}
