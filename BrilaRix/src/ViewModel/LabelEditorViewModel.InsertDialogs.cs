using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;

    /// <summary>
    /// The object dialogs of the ribbon's Insert group. Each shows its view model through its
    /// dialog service, as DateItemDialog does, and on Save draws the object in the editor, as
    /// InsertTextbox does; the border goes to the selected labels and the series is inserted.
    /// </summary>
    public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter
    {
        public void BarcodeDialog()
        {
            var viewModel = ViewModelSource.Create(() => new BarcodeViewModel(this, null, EditorState.CellCnt.Value,
                EditorState.SeriesAcrossTablesInsert.IsEnabled, SelectedDocument.Format.Unit, SelectedDocument.Format));
            if (ShowObjectDialog(BarcodeDialogService, Controls.Barcode, viewModel, () => viewModel.HasErrors))
                DrawShape("BarcodeItem", viewModel.ManagedObject);
        }

        public void ImageDialog()
        {
            var viewModel = ViewModelSource.Create(() => new EditImageViewModel(new ImageItem { Style = new Style() },
                SelectedDocument.Format.Unit, SelectedDocument.Format, EditorState.FontSize.Value, SelectedDocument.ImageStore));
            if (ShowObjectDialog(ImageDialogService, Controls.Image, viewModel, () => viewModel.FileName == null))
                DrawShape("ImageItem", viewModel.ManagedObject);
        }

        public void LineDialog()
        {
            var viewModel = ViewModelSource.Create(() => new EditLineViewModel(new LineItem { Style = new Style(), Pattern = "solid" },
                SelectedDocument.Format.Unit, SelectedDocument.Format));
            if (ShowObjectDialog(LineDialogService, Controls.Line, viewModel, () => viewModel.HasErrors))
                DrawShape("LineItem", viewModel.ManagedObject);
        }

        public void RectangleDialog()
        {
            var viewModel = ViewModelSource.Create(() => new RectangleViewModel(SelectedDocument.Format.Unit, SelectedDocument.Format, EditorState.ObjectLockMode.Value));
            if (ShowObjectDialog(RectangleDialogService, Controls.Rectangle, viewModel, () => viewModel.HasErrors))
                DrawShape("RectangleItem", viewModel.ManagedObject);
        }

        public void TableDialog()
        {
            var viewModel = ViewModelSource.Create(() => new EditTableViewModel(new TableItem { Style = new Style(), Rows = 2, Cols = 2 },
                SelectedDocument.Format.Unit, SelectedDocument.Format));
            if (ShowObjectDialog(TableDialogService, Controls.Table, viewModel, () => viewModel.HasErrors))
                DrawShape("TableItem", viewModel.ManagedObject);
        }

        /// <summary>
        /// The border of the selected labels: the border the dialog made goes to the editor's
        /// borderLabel command.
        /// </summary>
        public void BorderDialog()
        {
            var viewModel = ViewModelSource.Create(() => new BorderViewModel(null, false, false));
            if (ShowObjectDialog(BorderDialogService, Controls.LabelBorder, viewModel, () => false))
            {
                string json = brilaRixSerializer.Serialize(viewModel.BorderInfoPrototype.BorderPrototype).Replace("\\", "\\\\").Replace("'", "\\'");
                SendBrowserCommand("borderLabel", "'" + json + "'");
            }
        }

        /// <summary>
        /// A circle text box with the border the dialog made.
        /// </summary>
        public void CircleBorderDialog()
        {
            var viewModel = ViewModelSource.Create(() => new CircleBorderViewModel(null, SelectedDocument.Format.Unit));
            if (ShowObjectDialog(CircleBorderDialogService, Controls.CircleProperties, viewModel, () => false))
                DrawShape("CircleTextboxItem", viewModel.CircleItem);
        }

        /// <summary>
        /// Arched text is an image of the text along a circle, so it is shown by the image
        /// dialog's service (which finds ArchedTextView by the view model's name) and drawn as an
        /// image.
        /// </summary>
        public void ArchedTextDialog()
        {
            var viewModel = ViewModelSource.Create(() => new ArchedTextViewModel(SelectedDocument.Format.Unit, SelectedDocument.Format,
                EditorState.ObjectLockMode.Value, SelectedDocument.ImageStore));
            if (ShowObjectDialog(ImageDialogService, Controls.Text, viewModel, () => viewModel.HasErrors))
            {
                viewModel.UpdatePreviewImage();
                DrawShape("ImageItem", viewModel.ManagedObject);
            }
        }

        /// <summary>
        /// A vertical text box is drawn at once, as InsertTextbox draws a text box.
        /// </summary>
        public void InsertVerticalTextbox()
        {
            var model = ViewModelSource.Create(() => new VerticalTextboxItemViewModel(SelectedDocument.Format.Unit,
                SelectedDocument.Format, EditorState.ObjectLockMode.Value));
            DrawShape("VerticalTextboxItem", model.ManagedObject);
        }

        /// <summary>
        /// The series the dialog made goes to the editor's seriesInsert command, into the selected
        /// labels or cells.
        /// </summary>
        public void SeriesDialog()
        {
            var viewModel = ViewModelSource.Create(() => new SeriesViewModel(this, null, EditorState.CellCnt.Value, EditorState.SeriesAcrossTablesInsert.IsEnabled));
            if (ShowObjectDialog(SeriesDialogService, Controls.Series, viewModel, () => viewModel.HasErrors))
            {
                string json = brilaRixSerializer.Serialize(viewModel.Series).Replace("\\", "\\\\").Replace("'", "\\'");
                SendBrowserCommand("seriesInsert", "'" + json + "'");
            }
        }

        /// <summary>
        /// Shows an object dialog with Save and Cancel; Save is enabled while the view model has no
        /// errors, checked again on each change. True when it was closed with Save.
        /// </summary>
        private bool ShowObjectDialog(IDialogService service, string title, object viewModel, Func<bool> hasErrors)
        {
            var save = new DelegateCommand<CancelEventArgs>(x => { }, x => !hasErrors(), false);
            if (viewModel is INotifyPropertyChanged notifying)
                notifying.PropertyChanged += (o, e) => save.RaiseCanExecuteChanged();
            if (viewModel is AbstractViewModel abstractViewModel)
                abstractViewModel.WinXPWorkAround = save;
            var saveCommand = new UICommand { Caption = Controls.Save, IsCancel = false, IsDefault = true, Command = save };
            return service.ShowDialog(new List<UICommand> { saveCommand, cancelCommand }, title, viewModel) == saveCommand;
        }
    }
}
