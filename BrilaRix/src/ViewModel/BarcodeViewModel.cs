/*
 * Edits a barcode for insertion as a single caption, as a numbered series, or as rows imported
 * from a file, and validates each caption against a regular-expression mask chosen by symbology.
 * ManagedObject is the edited barcode. In series mode, UpdateBarcodesOnSeries sets ManagedObject's
 * caption to the series start, replaces SecondBarcode with a clone carrying the series end, and
 * switches which preview is visible. Symbology and caption changes, imports, series regeneration
 * and ClearFields all lead back to UpdateBarcodesOnSeries or IsValidBarcode. HasErrors then
 * combines the resulting validity with the chosen mode. The file also holds a string wrapper for
 * imported rows and a properties view model that clears width and height.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Runtime;
using Style = BrilaRix.Model.Style;
using Messages = BrilaRix.Resources.Localization.Messages.Resources;
using System.Linq;
using System.Text;


namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    [POCOViewModel]
    public class BarcodeViewModel : AbstractSeriesViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// After UpdateBarcodesOnSeries runs, exactly one of the two previews is Visible: the
        /// second in series mode, the first otherwise.
        /// </summary>
        public virtual Visibility VisibleSecondBarcodeOnPreview { get; set; }
        public virtual Visibility VisibleFirstBarcodeOnPreview { get; set; }

        public virtual Unit Unit { get; set; }

        /// <summary>
        /// Null until an import finishes, and ClearFields sets it back to null; any non-null value
        /// counts as data when IsTableSeries is computed.
        /// </summary>
        public virtual ObservableCollection<StringWrapper> Data { get; set; }

        public virtual StringWrapper SelectedData { get; set; }

        public virtual BarcodeItem ManagedObject { get; set; }

        public virtual BarcodeItem SecondBarcode { get; set; }

        public virtual ObjectPropertiesPanelState ObjectPropertiesPanelState { get; set; }

        public virtual bool IsSeries
        {
            get { return _isSeries; }
            set
            {
                _isSeries = value;
                this.RaisePropertyChanged(x => x.IsSeries);
            }
        }

        public virtual bool IsImportCheked { get; set; }

        public virtual bool IsSeriesEnabled { get; set; }

        public virtual bool IsTextEnabled { get; set; }

        public virtual bool IsImportEnabled { get; set; }

        public virtual bool IsImportButtonEnabled { get; set; }

        public virtual Format Format { get; set; }
        public virtual BarcodeDialogControlsState BarcodeDialogControlsState { get; set; }

        /// <summary>
        /// The base property returns null; the POCO-generated subclass supplies the service
        /// registered under this key, so Import needs an instance created through ViewModelSource.
        /// </summary>
        [ServiceProperty(Key = "DataImportDialogService")]
        protected virtual IDialogService DataImportDialogService => null;

        public BarcodeViewModel(LabelEditorViewModel labelEditorViewModel, Series series, int cellCnt,
            bool isAcrossTableEnebled, Unit unit, Format format) : base(labelEditorViewModel, series, cellCnt,
            isAcrossTableEnebled)
        {
            // Starting as true makes the first invalid series preview show a message.
            _isValidPreviewSeries = true;
            Format = format;
            Unit = unit;
            IsSeries = false;
            IsSeriesEnabled = true;
            IsTextEnabled = true;
            IsImportEnabled = true;
            IsImportButtonEnabled = true;
            // The IsTableSeries value set by the base constructor is kept as _isTableInsert before
            // being reset; afterwards IsTableSeries is true only when that value was true and
            // there is imported Data or a series.
            _isTableInsert = IsTableSeries;
            IsTableSeries = false;
            ManagedObject = new BarcodeItem
            {
                Style = new Style {BackgroundColor = "#FFFFFF", FontFamily = "Arial", FontSize = 12F}
            };
            SecondBarcode = new BarcodeItem
            {
                Style = new Style {BackgroundColor = "#FFFFFF", FontFamily = "Arial", FontSize = 12F}
            };
            BarcodeDialogControlsState = new BarcodeDialogControlsState(ManagedObject, true);
            ObjectPropertiesPanelState = new ObjectPropertiesPanelState(ManagedObject);
            ManagedObject.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
            {
                if ("Symbology".Equals(e.PropertyName))
                {
                    // Aspect ratio is locked only for the UPC-A and UCC-128 symbologies.
                    ManagedObject.AspectRatio = ManagedObject.Symbology == BarcodeSymbology.UpcA ||
                                                ManagedObject.Symbology == BarcodeSymbology.Ucc128;
                    // A new symbology changes which captions are valid, so the series captions are
                    // rebuilt and checked again.
                    this.UpdateBarcodesOnSeries();
                }
                else if ("Caption".Equals(e.PropertyName))
                {
                    ManagedObject.IsNotValid = !IsValidBarcode(ManagedObject);
                }

                if (WinXPWorkAround != null)
                    WinXPWorkAround.RaiseCanExecuteChanged();
                if ("Caption".Equals(e.PropertyName))
                {
                    ManagedObject.IsNotValid = !IsValidBarcode(ManagedObject);
                }

                // For example, with _isTableInsert true, Data null and IsSeries false, this gives
                // false.
                IsTableSeries = (Data != null || IsSeries) && _isTableInsert;
            };

            // Any property change on this view model re-evaluates WinXPWorkAround's can-execute
            // state.
            this.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
            {
                if (WinXPWorkAround != null)
                    WinXPWorkAround.RaiseCanExecuteChanged();
            };
        }


        public void ImportRadioButtonChange()
        {
            UpdateBarcodesOnSeries();
        }

        public void Import()
        {
            DataImportViewModel dataImportModel = ViewModelSource.Create<DataImportViewModel>();
            var dialogTitle = Controls.Import;
            // OpenFile runs first, and the dialog is shown only when it produced Data; Data here
            // is replaced only after Finish was clicked, so cancelling keeps the previous rows.
            dataImportModel.OpenFile(MessageBoxService);
            if (dataImportModel.Data != null)
            {
                DataImportDialogService.ShowDialog(null, dialogTitle, dataImportModel);
                if (dataImportModel.FinishClicked)
                {
                    Data = new ObservableCollection<StringWrapper>();
                    // Empty entries are left out of Data, and the caption is taken from the
                    // first entry kept in Data.
                    List<string> labelsList = dataImportModel.GenerateLabelsData(dataImportModel.DataImportGrid);
                    foreach (string item in labelsList)
                    {
                        if (!string.IsNullOrEmpty(item))
                            Data.Add(new StringWrapper(item));
                    }

                    ManagedObject.Caption = Data.Count > 0 ? Data[0].StringValue : string.Empty;

                    IsTableSeries = (Data != null || IsSeries) && _isTableInsert;
                    // Notifies listeners of ManagedObject even though the instance itself has not
                    // changed.
                    this.RaisePropertyChanged(x => x.ManagedObject);
                }
            }
        }
        
        public void  HumanReadableText()
        {
            // Copies ManagedObject's setting onto the series-end barcode so both previews agree.
            if (ManagedObject != null && SecondBarcode != null)
                SecondBarcode.HumanReadableText = ManagedObject.HumanReadableText;
        }

        public virtual void ClearFields()
        {
            // Dropping Data and rebuilding the preview also recomputes IsTableSeries without
            // imported rows.
            Data = null;
            SelectedData = null;
            UpdateBarcodesOnSeries();
        }

        private bool IsValidBarcode(BarcodeItem item)
        {
            // The whole caption must equal the first match of the symbology's mask; with a mask of
            // \d+, the caption "12a" matches only "12" and is rejected. Null and empty captions
            // are never valid.
            if (item == null || string.IsNullOrEmpty(item.Caption)) return false;
            String codeMask = BarcodeValidator.GetCodeMask(item.Symbology);
            var match = Regex.Match(item.Caption, codeMask);
            return item.Caption.Equals(match.Value);
        }

        public override void GenerateSeriesPreview(Series series)
        {
            base.GenerateSeriesPreview(series);
            UpdateBarcodesOnSeries();
        }
     
     protected virtual void UpdateBarcodesOnSeries()
     {
         // Series mode needs a series with at least one part; otherwise the single preview is
         // shown and only the current caption is validated.
         if (IsSeries && SecondBarcode != null && Series != null && Series.Parts != null && Series.Parts.Count > 0)
         {
             VisibleFirstBarcodeOnPreview = Visibility.Collapsed;
             VisibleSecondBarcodeOnPreview = Visibility.Visible;
        
             StringBuilder seriesStart = new StringBuilder();
             StringBuilder seriesEnd = new StringBuilder();
        
             // Each part adds its prefix, value and suffix, with the same prefix and suffix on
             // both ends; for example, parts (prefix "A", start 1, end 5) and (start 10, end 20,
             // suffix "Z") give start "A110Z" and end "A520Z".
             foreach (var seriesPart in Series.Parts)
             {
                 if (!String.IsNullOrEmpty(seriesPart.Prefix))
                 {
                     seriesStart.Append(seriesPart.Prefix);
                     seriesEnd.Append(seriesPart.Prefix);
                 }

                 seriesStart.Append(seriesPart.Start);
                 seriesEnd.Append(seriesPart.End);
            
                 if (!String.IsNullOrEmpty(seriesPart.Suffix))
                 {
                     seriesStart.Append(seriesPart.Suffix);
                     seriesEnd.Append(seriesPart.Suffix);
                 }
             }
        
             // Cloning before the caption is set gives the end barcode the same symbology and
             // style as ManagedObject.
             BarcodeItem barcodeItem = (BarcodeItem) ManagedObject.Clone();
             barcodeItem.Caption = seriesEnd.ToString();
             SecondBarcode = barcodeItem;
             ManagedObject.Caption = seriesStart.ToString();

             // Check prefix and sufix
             var isValid = IsValidBarcode(ManagedObject) && IsValidBarcode(SecondBarcode);
             // The message appears only when the result turns from valid to invalid, so repeated
             // invalid updates stay silent until a valid series has been seen again.
             var showMessage = !isValid && _isValidPreviewSeries;
             _isValidPreviewSeries = isValid;

             if (showMessage)
                 MessageBox.Show(Messages.InsertsBarcodeWithSpecifiedProperties, Controls.ERROR,
                     MessageBoxButton.OK, MessageBoxImage.Information);

             if (!isValid)
             {
                 // An invalid series leaves both captions empty and marks ManagedObject invalid,
                 // which HasErrors then reports.
                 ManagedObject.Caption = string.Empty;
                 SecondBarcode.Caption = string.Empty;
                 ManagedObject.IsNotValid = true;
             } else
             {
                 ManagedObject.IsNotValid = false;
             }
        
         }
         else
         {
             VisibleSecondBarcodeOnPreview = Visibility.Collapsed;
             VisibleFirstBarcodeOnPreview = Visibility.Visible;

             ManagedObject.IsNotValid = !IsValidBarcode(ManagedObject);
             var temp = ManagedObject.Caption;
             ManagedObject.Caption = temp;
         }

         IsTableSeries = (Data != null || IsSeries) && _isTableInsert;
     }

        protected bool _isTableInsert;
        private bool _isValidPreviewSeries;
        private bool _isSeries;

        internal bool HasErrors
        {
            // Reports an error when import is selected without any rows, when a plain barcode has
            // no caption, when ManagedObject is marked invalid, or when the base reports one.
            get
            {
                bool check = false;

                bool validSymbology = !ManagedObject.IsNotValid;
                if (IsImportCheked)
                    check = Data == null || (Data != null && Data.Count == 0);
                if (!IsSeries && !IsImportCheked)
                    if (string.IsNullOrEmpty(ManagedObject.Caption))
                        check = true;
                return base.HasErrors || check || !validSymbology;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // Invokes only the event declared in this class; with no subscribers nothing happens.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Wraps an imported row's text in an object so rows can be held and selected as items, as Data
    /// and SelectedData do.
    /// </summary>
    public class StringWrapper
    {
        public string StringValue { get; set; }

        public StringWrapper(string s)
        {
            StringValue = s;
        }
    }

    [POCOViewModel]
    public class CommonObjectPropertiesViewModel : AbstractAddObjectViewModel<ObjectItem>
    {
        public CommonObjectPropertiesViewModel(Unit unit, Format format, EditLockMode editLockMode) :
            base(unit, format, editLockMode)
        {
            // Width and height start unset once the base constructor has created ManagedObject.
            ManagedObject.Height = null;
            ManagedObject.Width = null;
        }
    }
}
