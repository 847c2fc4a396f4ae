/*
 * Edits a label series made of ordered parts and keeps a text preview of it in step with every
 * change. The constructor either builds a new series with a default style and one decimal part, or
 * adopts an existing one. It then hooks a property listener on the series and a collection handler
 * on its parts, and both of them call PreviewClick. PreviewClick serializes the series and asks
 * the editor's embedded browser for the item count. Only when that count and the other checks pass
 * does it call GenerateSeriesPreview, which fetches the items themselves.
 */
using System.Collections.ObjectModel;
using CefSharp;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Preview.Listeners;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BrilaRix.ViewModel {
    using Resources = BrilaRix.Resources.Localization.Controls.Resources;
    using Messages = BrilaRix.Resources.Localization.Messages;

    public abstract class AbstractSeriesViewModel : AbstractNavigationViewModel {

        private readonly BrilaRixSerializer brilaRixSerializer = new BrilaRixSerializer();
        /// <summary>
        /// One cancel command is shared by both part dialogs; each dialog result is compared by
        /// reference with that call's own save command.
        /// </summary>
        private readonly UICommand cancelCommand = new UICommand { Id = MessageBoxResult.Cancel, Caption = Resources.Cancel, IsCancel = true, IsDefault = false };
        private PropertyChangedListener _listener;

        /// <summary>
        /// DevExpress ViewModelSource overrides this getter to look up the service registered under
        /// the key; the null body only applies when the object is not created through
        /// ViewModelSource.
        /// </summary>
        [ServiceProperty(Key = "SeriesPartDialogService")]
        protected virtual IDialogService SeriesPartDialogService { get { return null; } }

        public virtual bool PartsHasErrors { get; set; }
        public virtual int CellCnt { get; set; }
        /// <summary>
        /// Upper bound for the item count reported by the page script. A larger count, or a count
        /// that can't be read as an int, makes HasErrors true and puts the error text in place of
        /// the preview.
        /// </summary>
        public static int MAX_SERIES_COUNT = 10000;
        public virtual long SeriesCnt { get; set; }
        public virtual bool IsTableSeries { get; set; }
        public virtual string Preview { get; set; }
        public virtual Series Series { get; set; }
        public virtual bool IsAcrossTableEnebled { get; set; }
        public virtual SeriesPart SelectedSeriesPart { get; set; }
        public virtual bool IsLinked { get; set; }

        public void LinkedValuesChecked() {
            LinkedValues();
        }

        public void LinkedValuesUnchecked() {
            UnlinkedValues();
        }

        /// <summary>
        /// IndexOf returns -1 when nothing is selected, which disables both moves. For example,
        /// with three parts index 0 allows only down and index 2 allows only up.
        /// </summary>
        public virtual bool IsUpEnabled => Series.Parts.IndexOf(SelectedSeriesPart) > 0;

        public virtual bool IsDownEnabled => Series.Parts.IndexOf(SelectedSeriesPart) > -1 && Series.Parts.IndexOf(SelectedSeriesPart) < Series.Parts.Count - 1;

        public LabelEditorViewModel EditorViewModel { get; set; }

        public AbstractSeriesViewModel(LabelEditorViewModel labelEditorViewModel, Series series, int cellCnt, bool isAcrossTableEnebled) {
            IsTableSeries = cellCnt > 0;
            IsAcrossTableEnebled = isAcrossTableEnebled;
            EditorViewModel = labelEditorViewModel;
            IsLinked = false;

            if (series == null) {
                Series = new Series();
                Series.Style = new Model.Style();
                Series.Style.Color = "#000000";
                Series.Style.FontFamily = "Arial";
                Series.Style.FontSize = 12;
                Series.Copies = "1";
                Series.Parts = new ObservableCollection<SeriesPart>();

                AddDefaultSerializationRecord();

                if (IsTableSeries) {
                    Series.TableInfo = new TableSeriesInfo();
                    Series.TableInfo.Direction = SeriesDirection.RIGHT_BOTTOM;
                    CellCnt = cellCnt;
                    Series.LabelCount = cellCnt;
                    Series.TableInfo.AcrossTables = IsAcrossTableEnebled;
                }

            } else {
                // Linked mode is read back from the stored priorities. LinkedValues gives every
                // part priority 1, while UnlinkedValues numbers them 1, 2, 3, so a second part at
                // priority 1 is taken as linked.
                if (series.Parts.Count > 1 && series.Parts[1].Priority == 1) {
                    IsLinked = true;
                }
                Series = series;
                // An existing series must hold at least one part, since index 0 is read without a
                // check.
                SelectedSeriesPart = Series.Parts[0];
            }

            _listener = BrilaRix.Preview.Listeners.PropertyChangedListener.Create(Series);
            _listener.PropertyChanged += OnPropertyChanged;
            Series.Parts.CollectionChanged += OnCollectionPropertyChanged;

            PreviewClick();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (Series != null) {
                PreviewClick();
            }
        }

        private void OnCollectionPropertyChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs) {
            if (Series != null) {
                PreviewClick();
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base member instead of overriding it, and only code
        /// typed as this class or a subclass gets the added checks. For example, SeriesCnt 10001
        /// makes it true even with no field errors.
        /// </summary>
        internal new bool HasErrors => base.HasErrors || PartsHasErrors || SeriesCnt > MAX_SERIES_COUNT;

        internal new string Error => base.Error +
                                   (base.Error.Length > 0 ? "\n" : "") +
                                   (SeriesCnt > MAX_SERIES_COUNT
                                    ? Messages.Resources.SeriesCountMoreThan10000
                                    : "");

        public void TableViewValidateRow(GridRowValidationEventArgs eventArgs) {
            // Reset first so that a row which now passes clears a flag left by an earlier failing
            // row.
            PartsHasErrors = false;
            SeriesPart part = (SeriesPart)eventArgs.Row;
            if (string.IsNullOrEmpty(part.Start) || string.IsNullOrEmpty(part.End)) {
                eventArgs.IsValid = false;
                eventArgs.ErrorContent = Messages.Resources.FillStartAndStopColumn;
                PartsHasErrors = true;
                return;
            }

            switch (part.Type) {
                case SeriesType.CHAR:
                    if (!matchValue(part.Start, "[a-z]|[A-Z]")) {
                        eventArgs.IsValid = false;
                        eventArgs.ErrorContent = Messages.Resources.StartColumnShuldBeChar;
                    }
                    if (!matchValue(part.End, "[a-z]|[A-Z]")) {
                        eventArgs.IsValid = false;
                        eventArgs.ErrorContent = smartConcatErrors((string)eventArgs.ErrorContent, Messages.Resources.EndColumnShuldBeChar);
                    }
                    break;
                case SeriesType.DECIMAL:
                    if (!matchValue(part.Start, "\\d{1,10}")) {
                        eventArgs.IsValid = false;
                        eventArgs.ErrorContent = smartConcatErrors((string) eventArgs.ErrorContent, Messages.Resources.StartColumnShuldBeNumber);
                    }
                    if (!matchValue(part.End, "\\d{1,10}")) {
                        eventArgs.IsValid = false;
                        eventArgs.ErrorContent = smartConcatErrors((string)eventArgs.ErrorContent, Messages.Resources.EndColumnShuldBeNumber);
                    }
                    break;
                case SeriesType.OCTAL:
                    if (!matchValue(part.Start, "[0-7]{1,10}")) {
                        eventArgs.IsValid = false;
                        eventArgs.ErrorContent = smartConcatErrors((string)eventArgs.ErrorContent, Messages.Resources.StartColumnShouldBeBetween07);
                    }
                    if (!matchValue(part.End, "[0-7]{1,10}")) {
                        eventArgs.IsValid = false;
                        eventArgs.ErrorContent = smartConcatErrors((string)eventArgs.ErrorContent, Messages.Resources.EndColumnShouldBeBetween07);
                    }
                    break;
                case SeriesType.HEX:
                    // Only uppercase hex digits pass, so "1F" is accepted and "1f" is not.
                    if (!matchValue(part.Start, "[0-9A-F]{1,10}")) {
                        eventArgs.IsValid = false;
                        eventArgs.ErrorContent = smartConcatErrors((string)eventArgs.ErrorContent, Messages.Resources.StartColumnShouldBeBetween0F);
                    }
                    if (!matchValue(part.End, "[0-9A-F]{1,10}")) {
                        eventArgs.IsValid = false;
                        eventArgs.ErrorContent = smartConcatErrors((string)eventArgs.ErrorContent, Messages.Resources.EndColumnShouldBeBetween0F);
                    }
                    break;
            }

            PartsHasErrors = !eventArgs.IsValid;
        }

        /// <summary>
        /// Joins two messages with a newline, leaving the newline out when the first is empty; ("",
        /// "B") gives "B" and ("A", "B") gives "A", newline, "B".
        /// </summary>
        private string smartConcatErrors(string str1, string str2) {
            var separator = "";
            if (!String.IsNullOrEmpty(str1)) {
                separator = "\n";
            }
            return str1 + separator + str2;
        }

        /// <summary>
        /// Turns the pattern into a whole-value test by comparing the first match with the full
        /// string. For \d{1,10}, "123" matches all of itself and passes, while "12x" yields only
        /// "12" and fails. A letter pattern therefore allows exactly one character.
        /// </summary>
        private bool matchValue(string value, string pattern) {
            return value.Equals(Regex.Match(value, pattern).Value);
        }

        public void TableViewInvalidRowException(InvalidRowExceptionEventArgs eventArgs) {
            // Tells the grid to take no action of its own on an invalid row, beyond the
            // ErrorContent set during validation.
            eventArgs.ExceptionMode = ExceptionMode.NoAction;
        }

        public void LinkedValues() {
            foreach (BrilaRix.Model.DocumentNs.SeriesPart part in Series.Parts) {
                part.Priority = 1;
            }
        }

        /// <summary>
        /// Numbers the parts 1 to n in list order, so three parts get 1, 2, 3.
        /// MoveSerializationRecord does not renumber them.
        /// </summary>
        public void UnlinkedValues() {
            int index = 1;
            foreach (BrilaRix.Model.DocumentNs.SeriesPart part in Series.Parts) {
                part.Priority = index++;
            }
        }

        public void AddDefaultSerializationRecord() {
            var part = new SeriesPart {
                Type = SeriesType.DECIMAL,
                Start = "1",
                End = "9",
                Step = 1,
                Priority = Series.Parts.Count + 1,
                Asc = true
            };

            Series.Parts.Add(part);
            SelectedSeriesPart = part;
        }

        public void AddSerializationRecord() {
            var viewModel = ViewModelSource.Create(() => new SeriesPartViewModel(Series.Parts.Count + 1));

            // Executing Save does nothing. Its CanExecute keeps it disabled while the part view
            // model has errors, and the dialog service returns it as the result when it is chosen.
            var saveCommand = new UICommand {
                Caption = Resources.Save,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x => { }, x => !viewModel.HasErrors)
            };

            IList<UICommand> commands = new List<UICommand> { saveCommand, cancelCommand };


            var result = SeriesPartDialogService.ShowDialog(commands, Resources.SeriesPart, viewModel);

            if (result == saveCommand) {
                Series.Parts.Add(viewModel.SeriesPart);
            }
        }

        public void EditSerializationRecord() {

            // The dialog gets the selected part after a round trip through the serializer, and the
            // list changes only when Save is chosen.
            var seriesPart = brilaRixSerializer.SerializeDeserialize<SeriesPart>(SelectedSeriesPart);

            var viewModel = ViewModelSource.Create(() => new SeriesPartViewModel(seriesPart));

            var saveCommand = new UICommand {
                Caption = Resources.Save,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x => { }, x => !viewModel.HasErrors)
            };

            IList<UICommand> commands = new List<UICommand> { saveCommand, cancelCommand };

            var result = SeriesPartDialogService.ShowDialog(commands, Resources.SeriesPart, viewModel);

            if (result == saveCommand) {
                // Removing and then inserting at the same index keeps the edited part in place.
                // This raises two collection changes, and each one triggers a preview refresh.
                int index = Series.Parts.IndexOf(SelectedSeriesPart);

                Series.Parts.RemoveAt(index);
                Series.Parts.Insert(index, viewModel.SeriesPart);
                SelectedSeriesPart = viewModel.SeriesPart;
            }
        }

        public void DeleteSerializationRecord() {
            if (SelectedSeriesPart != null && Series.Parts.Count > 1) {
                Series.Parts.Remove(SelectedSeriesPart);
            }
        }

        public void MoveSerializationRecord(bool down) {
            int index = Series.Parts.IndexOf(SelectedSeriesPart);

            if (down && !IsDownEnabled || !down && !IsUpEnabled) {
                return;
            }
            Series.Parts.Move(index, down ? index + 1 : index - 1);
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped so that the escapes added for quotes
        /// are not doubled again. For example, a'b\c becomes a\'b\\c, which stays intact inside the
        /// single-quoted script argument.
        /// </summary>
        private static string EscapeScriptString(string value) {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        public void PreviewClick() {
            // Without an editor (the assistant's series) there is no page to count the series in,
            // as GenerateSeriesPreview also finds.
            if (EditorViewModel == null) {
                return;
            }
            // The continuation is scheduled on the synchronization context that is current inside
            // this dispatcher callback, so SeriesCnt and Preview are set on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                var seriesString = EscapeScriptString(brilaRixSerializer.Serialize(Series));
                var script = "ZENNETRA.esm.utils.Communicator.getSeriesItemsCount('" + seriesString + "');";

                var task = EditorViewModel.WebBrowser.EvaluateScriptAsync(script);
                task.ContinueWith(t => {
                    if (!t.IsFaulted) {

                        var response = t.Result;
                        try {
                            // A result that is not a boxed int, such as null from the page, throws
                            // here and is counted as MAX_SERIES_COUNT + 1. HasErrors then turns
                            // true, so the error branch shows Error instead of a preview.
                            SeriesCnt = (int)response.Result;
                        } catch (Exception e) {
                            SeriesCnt = MAX_SERIES_COUNT + 1;
                        }

                        if (HasErrors) {
                            Preview = Error;
                        } else {
                            GenerateSeriesPreview(Series);
                        }
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }));
        }

        public virtual void GenerateSeriesPreview(Series series) {
            Preview = string.Empty;
            if (EditorViewModel != null) {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                    var seriesString = EscapeScriptString(brilaRixSerializer.Serialize(series));
                    var script = "ZENNETRA.esm.utils.Communicator.getSeriesPreview('" + seriesString + "');";
                    var task = EditorViewModel.WebBrowser.EvaluateScriptAsync(script);

                    task.ContinueWith(t => {
                        if (!t.IsFaulted) {

                            var response = t.Result;
                            // A successful call with no result becomes the JSON literal null; a
                            // failed call passes the browser's message text on in its place.
                            var messageOrResult = response.Success ? response.Result ?? "null" : response.Message;

                            string strRet = (string)messageOrResult;
                            // The raw script output is wrapped as the data field of a typed JSON
                            // object so the serializer can build a ListResultWraper from it; for
                            // example, [1,2,3] gives three items.
                            var result = brilaRixSerializer.Deserialize<ListResultWraper>("{\"@type\":\"list-result-wraper\",\"data\":" + strRet + "}");

                            var data = result.Data;
                            if (!IsTableSeries) {
                                // Only plain series take their label count from the preview, and
                                // it is set on this view model's Series rather than on the
                                // argument. Table series keep the label count they already have.
                                Series.LabelCount = data == null ? 0 : data.Count();
                            }

                            if (data != null) {
                                // Items are joined with commas, so 1, 2, 3 gives "1,2,3"; when
                                // data is null the preview stays empty.
                                Preview = new StringBuilder(string.Join(",", data)).ToString();
                            }
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }));

            }
        }
    }
}
