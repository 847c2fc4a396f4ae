/*
 * Sets up editing of an existing barcode and records whether it is linked to a series or to
 * imported data. The constructor arms a one-shot warning flag when either link exists. ClearFields
 * first runs the base reset, then calls Warning unless the barcode belongs to a series. Warning
 * clears the flag before showing its message box, so the warning appears at most once for each
 * instance.
 */
using System.Collections.ObjectModel;
using System.Windows;

using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;

using ControlsResources = BrilaRix.Resources.Localization.Controls.Resources;
using MessagesResources = BrilaRix.Resources.Localization.Messages.Resources;

namespace BrilaRix.ViewModel
{
  [POCOViewModel]
  public class EditBarcodeViewModel : BarcodeViewModel
  {
    private bool _isEnableInvokedWarning;

    public EditBarcodeViewModel(
      LabelEditorViewModel labelEditorViewModel,
      BarcodeItem barcode,
      Series series,
      int cellCnt,
      bool isAcrossTableEnebled,
      ObservableCollection<StringWrapper> data,
      int labelId,
      Unit unit,
      Format format)
      : base(labelEditorViewModel, series, cellCnt, isAcrossTableEnebled, unit, format)
    {
      IsSeries = series != null;
      Data = data;
      IsImportCheked = Data != null;

      // The warning is armed only when some link exists. A barcode with no series and no data
      // never shows it.
      _isEnableInvokedWarning = IsSeries || Data != null;

      // A labelId of -1 skips preselection. Any other value indexes Data directly, so it must lie
      // within Data's range.
      if (Data != null && labelId != -1)
      {
        SelectedData = Data[labelId];
      }

      ManagedObject = barcode;
      BarcodeDialogControlsState = new BarcodeDialogControlsState(ManagedObject, false);
    }

    public override void ClearFields()
    {
      base.ClearFields();
      if (!IsSeries)
      {
        Warning();
      }
    }

    public void Warning()
    {
      if (!_isEnableInvokedWarning)
      {
        return;
      }

      // The flag is cleared before the message box, so repeated ClearFields calls show the warning
      // once.
      _isEnableInvokedWarning = false;
      MessageBox.Show(MessagesResources.UnlinkedSeriesOrDataWarning, ControlsResources.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
    }
  }
}
