/*
 * Drives a view where the user filters drawing text by layer and text kind, picks lines and
 * exports them with a chosen label format. The constructor creates the commands and starts
 * InitializeAsync, which loads layers, applies saved options, loads text, and then loads printer
 * types and formats on a background task behind a splash window. Text-filter setters call
 * LoadText, which builds an ImportFilter from the current state, reloads AvailableItems and
 * empties SelectedItems. Printer and search setters call FilterFormats, which rebuilds
 * FormatsCache from FormatsStore. The layer checkboxes and the select-all item update each other,
 * with two guard flags stopping the loop.
 */
using CADConnect.Enums;
using CADConnect.Implementations;
using CADConnect.Interfaces;
using CADConnect.Models;
using CADConnect.Utils;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace CADConnect
{
    public class CADConnectViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned in InitializeAsync before the first LoadText call, and LoadText depends on it.
        /// </summary>
        private IDataLoader _dataLoader;

        private Format _selectedFormat;

        private string _searchText;

        private bool _alignment;

        /// <summary>
        /// _updatingSelectAll makes SelectAllChanged return early while LayerCheckedChanged syncs
        /// the select-all box. _updatingLayers makes LayerCheckedChanged return early while
        /// SelectAllChanged pushes its state to every layer.
        /// </summary>
        private bool _updatingSelectAll = false;
        private bool _updatingLayers = false;
        /// <summary>
        /// All four text kinds start included unless saved options change them.
        /// </summary>
        private bool _includeSingleLineText = true;
        private bool _includeBlockText = true;
        private bool _includeBlockAttributes = true;
        private bool _includeMultiLineText = true;

        /// <summary>
        /// Zero is the synthetic "All" printer entry and turns off printer filtering in
        /// FilterFormats.
        /// </summary>
        private byte _selectedPrinterId;

        // New properties for text sorting and unit selection
        private TextSortMode _selectedSortMode;
        private Unit _selectedUnit;
        private PositionalMode _selectedPositionalMode;
        private ExportMode _selectedExportMode = ExportMode.BrilaRixPlus;
        /// <summary>
        /// Each text field holds the user's raw input, and each numeric field holds the last parsed
        /// value, clamped to 0–1000.
        /// </summary>
        private double _rowFactor;
        private string _rowFactorText;
        private double _columnFactor;
        private string _columnFactorText;
        // Public collections for Available and Selected lists
        public ObservableCollection<TextPositioned> AvailableItems { get; set; } = new ObservableCollection<TextPositioned>();
        /// <summary>
        /// LoadText replaces this with a new instance instead of clearing it, so bindings pick up
        /// the new list through the property-change notification.
        /// </summary>
        public ObservableCollection<TextPositioned> SelectedItems { get; set; } = new ObservableCollection<TextPositioned>();

        /// <summary>
        /// InitializeAsync runs synchronously up to its first await, so layers, saved options and
        /// the first text load are done before the constructor returns, while formats are still
        /// loading.
        /// </summary>
        public CADConnectViewModel(IFormatLoader formatLoader, IDataLoader dataLoader)
        {
            FinishCommand = new RelayCommand(OnFinish, CanFinish);
            ApplyFactorsCommand = new RelayCommand(OnApplyFactors);
            SaveOptionsCommand = new RelayCommand(OnSaveOptions);
            InitializeAsync(formatLoader, dataLoader);
        }

        /// <summary>
        /// Order matters: the data loader must be stored and Layers built before LoadText, because
        /// GetImportFilter reads Layers. Saved options go into fields before the first load so that
        /// load uses them. After the await, FilterFormats continues on the captured context.
        /// </summary>
        private async void InitializeAsync(IFormatLoader formatLoader, IDataLoader dataLoader)
        {
            var splashVM = new SplashViewModel();
            var _splash = new SplashWindow { DataContext = splashVM };
            _dataLoader = dataLoader;
            LoadLayers(dataLoader);

            TryLoadSavedOptions();

            LoadText();
            _splash.Show();
            try
            {
                // Progress is set once to a fixed midpoint before the background load starts.
                splashVM.Progress = 50;
                await Task.Run(() =>
                {
                    LoadPrinterTypes(formatLoader);
                    LoadFormats(formatLoader);
                });
                FilterFormats();
            }
            catch
            {
                // A failure in either loader lands here. FormatsCache may then stay null, and
                // FilterFormats returns early on later calls.
                DXMessageBox.Show("Error loading format and printer type data. Please ensure that the BRILARIX database is accessible.", "Data Load Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Reached on both success and failure, because the catch handles every exception.
            _splash.Close();
        }

        public ICommand FinishCommand { get; }
        public ICommand ApplyFactorsCommand { get; }
        public ICommand SaveOptionsCommand { get; }
        /// <summary>
        /// Read only by CanFinish and OnFinish. Changing it triggers no reload.
        /// </summary>
        public Format SelectedFormat
        {
            get => _selectedFormat;
            set
            {
                if (_selectedFormat != value)
                {
                    _selectedFormat = value;
                }
            }
        }
        /// <summary>
        /// Each change reruns FilterFormats from the full list, so clearing the text brings back
        /// every format allowed by the printer filter.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged(nameof(SearchText));
                    FilterFormats();
                }
            }
        }

        /// <summary>
        /// Toggling any include flag reloads text from the data loader, which also discards the
        /// current selection.
        /// </summary>
        public bool IncludeSingleLineText
        {
            get { return _includeSingleLineText; }
            set
            {
                if (_includeSingleLineText != value)
                {
                    _includeSingleLineText = value;
                    OnPropertyChanged(nameof(IncludeSingleLineText));
                    LoadText();
                }
            }
        }

        public bool IncludeBlockText
        {
            get { return _includeBlockText; }
            set
            {
                if (_includeBlockText != value)
                {
                    _includeBlockText = value;
                    OnPropertyChanged(nameof(IncludeBlockText));
                    LoadText();
                }
            }
        }

        public bool IncludeBlockAttributes
        {
            get { return _includeBlockAttributes; }
            set
            {
                if (_includeBlockAttributes != value)
                {
                    _includeBlockAttributes = value;
                    OnPropertyChanged(nameof(IncludeBlockAttributes));
                    LoadText();
                }
            }
        }

        public bool IncludeMultiLineText
        {
            get { return _includeMultiLineText; }
            set
            {
                if (_includeMultiLineText != value)
                {
                    _includeMultiLineText = value;
                    OnPropertyChanged(nameof(IncludeMultiLineText));
                    LoadText();
                }
            }
        }

        /// <summary>
        /// Turning alignment off zeros both factors and their text, while turning it on leaves them
        /// unchanged. Setting RowFactorText to "0" parses back to 0, which matches the RowFactor
        /// just set, so nothing is assigned twice.
        /// </summary>
        public bool Alignment
        {
            get => _alignment;
            set
            {
                if (_alignment != value)
                {
                    _alignment = value;
                    OnPropertyChanged(nameof(Alignment));
                    if (!value)
                    {
                        RowFactor = 0;
                        RowFactorText = "0";
                        ColumnFactor = 0;
                        ColumnFactorText = "0";
                        OnPropertyChanged(nameof(RowFactor));
                        OnPropertyChanged(nameof(RowFactorText));
                        OnPropertyChanged(nameof(ColumnFactor));
                        OnPropertyChanged(nameof(ColumnFactorText));
                    }
                }
            }
        }
        public IEnumerable<Format> FormatsStore { get; set; }
        public ObservableCollection<LayerItem> Layers { get; set; }
        public LayerItem SelectAllItem { get; set; }
        /// <summary>
        /// The getter builds a new sequence on each read, with the select-all item first, so it
        /// reflects Layers as it is at that moment.
        /// </summary>
        public IEnumerable<LayerItem> LayersWithSelectAll => new[] { SelectAllItem }.Concat(Layers);
        public ObservableCollection<PrinterType> PrinterTypesCache { get; set; }

        /// <summary>
        /// Zero shows every format, and any other value keeps only formats whose PrinterType equals
        /// it.
        /// </summary>
        public byte SelectedPrinterId
        {
            get => _selectedPrinterId;
            set
            {
                if (_selectedPrinterId != value)
                {
                    _selectedPrinterId = value;
                    OnPropertyChanged(nameof(SelectedPrinterId));
                    FilterFormats();
                }
            }
        }

        public TextSortMode SelectedSortMode
        {
            get => _selectedSortMode;
            set
            {
                if (_selectedSortMode != value)
                {
                    _selectedSortMode = value;
                    OnPropertyChanged(nameof(SelectedSortMode));
                    LoadText();
                }
            }
        }

        /// <summary>
        /// Only passed to the exporter in OnFinish, so changing it does not reload text.
        /// </summary>
        public Unit SelectedUnit
        {
            get => _selectedUnit;
            set
            {
                if (_selectedUnit != value)
                {
                    _selectedUnit = value;
                    OnPropertyChanged(nameof(SelectedUnit));
                }
            }
        }

        /// <summary>
        /// Changing the mode reloads text so positions are recomputed by the data loader.
        /// </summary>
        public PositionalMode SelectedPositionalMode
        {
            get => _selectedPositionalMode;
            set
            {
                if (_selectedPositionalMode != value)
                {
                    _selectedPositionalMode = value;
                    LoadText();
                }
            }
        }
        /// <summary>
        /// Selects which exporter OnFinish creates.
        /// </summary>
        public ExportMode SelectedExportMode
        {
            get => _selectedExportMode;
            set
            {
                if (_selectedExportMode != value)
                {
                    _selectedExportMode = value;
                }
            }
        }

        public double RowFactor
        {
            get => _rowFactor;
            set
            {
                if (_rowFactor != value)
                {
                    _rowFactor = value;
                    OnPropertyChanged(nameof(RowFactor));
                }
            }
        }

        public string RowFactorText
        {
            // Before anything is typed, this shows the numeric factor in the current culture, e.g.
            // 2.5 as "2,5" under a comma-decimal culture.
            get => _rowFactorText ?? _rowFactor.ToString("G", CultureInfo.CurrentCulture);
            set
            {
                if (_rowFactorText == value)
                    return;

                _rowFactorText = value;
                OnPropertyChanged(nameof(RowFactorText));

                // The raw text is stored and echoed even when it fails to parse. Only parseable
                // text updates RowFactor, clamped so that a parsed 1500 becomes 1000 and −3
                // becomes 0.
                if (Util.TryParseFlexibleDouble(_rowFactorText, out double parsed))
                {
                    parsed = Math.Max(0, Math.Min(1000, parsed));
                    RowFactor = parsed;
                }
            }
        }

        public double ColumnFactor
        {
            get => _columnFactor;
            set
            {
                if (_columnFactor != value)
                {
                    _columnFactor = value;
                }
            }
        }

        public string ColumnFactorText
        {
            get => _columnFactorText ?? _columnFactor.ToString("G", CultureInfo.CurrentCulture);
            set
            {
                if (_columnFactorText == value)
                    return;

                _columnFactorText = value;
                OnPropertyChanged(nameof(ColumnFactorText));

                // Uses the same rule as the row text: the value is clamped to 0–1000 and stored
                // only when it parses.
                if (Util.TryParseFlexibleDouble(_columnFactorText, out double parsed))
                {
                    parsed = Math.Max(0, Math.Min(1000, parsed));
                    ColumnFactor = parsed;
                }
            }
        }

        public ObservableCollection<Format> FormatsCache { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Runs on the background task. FormatsStore keeps a deferred OrderBy over the loader's
        /// result, so each enumeration in FilterFormats sorts again. FormatsCache starts as the
        /// full sorted list.
        /// </summary>
        private void LoadFormats(IFormatLoader formatLoader)
        {
            var formats = formatLoader.GetFormats();

            FormatsStore = formats.OrderBy(t => t.Name);
            FormatsCache = new ObservableCollection<Format>();
            foreach (var f in FormatsStore)
            {
                FormatsCache.Add(f);
            }

            OnPropertyChanged(nameof(FormatsCache));
        }

        /// <summary>
        /// A synthetic "All" entry with Id 0 goes before the name-sorted real types, matching the
        /// zero "no filter" value of SelectedPrinterId.
        /// </summary>
        private void LoadPrinterTypes(IFormatLoader formatLoader)
        {
            var printerTypes = formatLoader.GetPrinterTypes();
            PrinterTypesCache = new ObservableCollection<PrinterType>();
            PrinterTypesCache.Add(new PrinterType { Id = 0, Name = "All", PrinterGroup = "All" });

            foreach (var p in printerTypes.OrderBy(t => t.Name))
            {
                PrinterTypesCache.Add(p);
            }

            SelectedPrinterId = 0;
            OnPropertyChanged(nameof(PrinterTypesCache));
        }

        /// <summary>
        /// Errors while reading saved options are ignored and the defaults stay. SetImportFilter
        /// writes backing fields directly, so no setter side effects run at startup.
        /// </summary>
        private void TryLoadSavedOptions()
        {
            try
            {
                var filter = ImportFilterSerializer.Load();
                if (filter != null)
                {
                    SetImportFilter(filter);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The loader's layer list is sorted in place, and every layer, plus the select-all item,
        /// starts checked.
        /// </summary>
        private void LoadLayers(IDataLoader dataLoader)
        {
            var layerNames = dataLoader.GetLayers();
            layerNames.Sort();

            // Create the "Select All" item (a checkbox item that is checked by default)
            SelectAllItem = new LayerItem { Name = "(Select All)", IsChecked = true };

            // Create layer items for each layer
            Layers = new ObservableCollection<LayerItem>();
            foreach (var name in layerNames)
            {
                Layers.Add(new LayerItem { Name = name, IsChecked = true });
            }

            // Subscribe to property changes on "Select All" so we can update all child items.
            SelectAllItem.PropertyChanged += SelectAllChanged;

            // Subscribe to each layer's IsChecked changes to update "Select All".
            Layers.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (LayerItem item in e.NewItems)
                    {
                        item.PropertyChanged += LayerCheckedChanged;
                    }
                }
            };

            // The CollectionChanged handler only sees later additions, so layers already in the
            // collection are subscribed here.
            foreach (var item in Layers)
            {
                item.PropertyChanged += LayerCheckedChanged;
            }

        }

        /// <summary>
        /// Pushes the select-all state to every layer with _updatingLayers set, so each layer's
        /// handler returns early and text is reloaded once rather than once per layer.
        /// </summary>
        private void SelectAllChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(LayerItem.IsChecked))
                return;

            if (_updatingSelectAll)
                return; // avoid re-entrancy

            // Temporarily stop reacting to individual layer changes
            _updatingLayers = true;

            // Now propagate the "SelectAll" check to each Layer
            foreach (var l in Layers)
            {
                l.IsChecked = SelectAllItem.IsChecked;
            }

            LoadText();

            // Done updating layers
            _updatingLayers = false;
        }

        /// <summary>
        /// A single layer toggle reloads text, then sets select-all to whether every layer is
        /// checked. The _updatingSelectAll guard stops that assignment from pushing back to all
        /// layers. Example: with three checked layers, unchecking one gives allChecked false and
        /// unchecks select-all, while the other two stay checked.
        /// </summary>
        private void LayerCheckedChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(LayerItem.IsChecked))
                return;

            if (_updatingLayers)
                return; // avoid re-entrancy

            LoadText();

            // Check if ALL layer items are checked
            bool allChecked = Layers.All(l => l.IsChecked);

            // We must temporarily block SelectAllChanged from re-checking all items
            _updatingSelectAll = true;
            SelectAllItem.IsChecked = allChecked;
            _updatingSelectAll = false;
        }

        /// <summary>
        /// Exports only the text of SelectedItems in their collection order, with the selected
        /// format's name and unit. CanFinish gates this on a non-empty selection and a chosen
        /// format.
        /// </summary>
        private void OnFinish()
        {
            IDataExporter exporter = null;
            switch (SelectedExportMode)
            {
                case ExportMode.CSV:
                    exporter = new CSVDataExporter();
                    break;
                case ExportMode.Excel:
                    exporter = new ExcelDataExporter();
                    break;
                case ExportMode.BrilaRixPlus:
                    exporter = new BrilaRixPlusDataExporter();
                    break;
                default:
                    break;
            }
            exporter.ExportData(SelectedItems.Select(t => t.Text).ToList(), SelectedFormat.Name, SelectedUnit);
        }

        private bool CanFinish()
        {
            // Enable OK only when there is at least one selected item and a format is chosen.
            return SelectedItems.Any() && SelectedFormat != null;
        }

        /// <summary>
        /// Factor edits only store values, and this command is what reloads text with them.
        /// </summary>
        private void OnApplyFactors()
        {
            LoadText();
        }

        /// <summary>
        /// Saves the same filter that LoadText sends, including the checked layer names.
        /// SetImportFilter restores every setting except the layers.
        /// </summary>
        private void OnSaveOptions()
        {
            try
            {
                ImportFilterSerializer.Save(GetImportFilter());
                DXMessageBox.Show("Options saved successfully!", "Options Saved", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show($"Error saving options:\n{ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Line breaks are stripped so each entry fits one row, e.g. "A\r\nB" becomes "AB", and
        /// null lines stay null. Position records the loader's order for OrderAvailableItems. The
        /// previous selection is dropped.
        /// </summary>
        private void LoadText()
        {
            var lines = _dataLoader.GetText(GetImportFilter());
            // Populate the Available collection with TextPositioned objects
            lines = lines.Select(s => s?.Replace("\r", "").Replace("\n", "")).ToList();
            AvailableItems.Clear();
            for (int i = 0; i < lines.Count; i++)
            {
                AvailableItems.Add(new TextPositioned { Position = i, Text = lines[i] });
            }

            // Clear the Selected collection
            SelectedItems = new ObservableCollection<TextPositioned>();

            OnPropertyChanged(nameof(AvailableItems));
            OnPropertyChanged(nameof(SelectedItems));
        }

        /// <summary>
        /// Restores the order LoadText produced by sorting on Position, then refills the same
        /// collection so existing bindings stay attached.
        /// </summary>
        public void OrderAvailableItems()
        {
            var items = AvailableItems
                            .OrderBy(t => t.Position)
                            .ToList();

            AvailableItems.Clear();
            foreach (var item in items)
            {
                AvailableItems.Add(item);
            }
            OnPropertyChanged(nameof(AvailableItems));
        }

        /// <summary>
        /// Only checked layer names are sent. Alignment is not part of the filter, and
        /// SetImportFilter infers it from the factors.
        /// </summary>
        private ImportFilter GetImportFilter()
        {
            return new ImportFilter
            {
                IncludeBlockAttributes = IncludeBlockAttributes,
                IncludeBlockText = IncludeBlockText,
                IncludeMultiLineText = IncludeMultiLineText,
                IncludeSingleLineText = IncludeSingleLineText,
                Layers = Layers.Where(l => l.IsChecked).Select(l => l.Name).ToList(),
                SortMode = SelectedSortMode,
                SelectedPositionalMode = SelectedPositionalMode,
                RowFactor = RowFactor,
                ColumnFactor = ColumnFactor
            };
        }

        private void SetImportFilter(ImportFilter filter)
        {
            _includeBlockAttributes = filter.IncludeBlockAttributes;
            _includeBlockText = filter.IncludeBlockText;
            _includeMultiLineText = filter.IncludeMultiLineText;
            _includeSingleLineText = filter.IncludeSingleLineText;
            _selectedSortMode = filter.SortMode;
            _selectedPositionalMode = filter.SelectedPositionalMode;
            _rowFactor = filter.RowFactor;
            _columnFactor = filter.ColumnFactor;

            // Example: saved factors 0 and 2 turn alignment on, while 0 and 0 turn it off.
            if (_rowFactor > 0 || _columnFactor > 0)
            {
                _alignment = true;
            }
            else
            {
                _alignment = false;
            }
        }

        /// <summary>
        /// Replaces FormatsCache with a new filtered collection instead of removing items, so
        /// FilterFormats raises the change notification afterwards.
        /// </summary>
        private void UpdateFormatsForPrinter()
        {
            FormatsCache = FormatsCache.Where(t => t.PrinterType == _selectedPrinterId).ToObservableCollection();
        }

        /// <summary>
        /// Case-insensitive substring match, e.g. "lab" matches "Label 50x30". Formats with a null
        /// name are dropped.
        /// </summary>
        private void SearchFormats()
        {
            FormatsCache = FormatsCache.Where(t => t.Name != null && t.Name.IndexOf(_searchText, StringComparison.OrdinalIgnoreCase) >= 0).ToObservableCollection();
        }

        /// <summary>
        /// Refills FormatsCache from the full sorted store, then applies the printer filter and
        /// then the search filter. It returns early until LoadFormats has run. Example: printer 3
        /// and search "a" keep only PrinterType 3 formats whose names contain "a" or "A".
        /// </summary>
        private void FilterFormats()
        {
            if (FormatsStore == null || FormatsCache == null)
                return;
            FormatsCache.Clear();
            foreach (var t in this.FormatsStore)
            {
                FormatsCache.Add(t);
            }
            if (_selectedPrinterId > 0)
            {
                UpdateFormatsForPrinter();
            }
            if (!string.IsNullOrEmpty(_searchText))
            {
                SearchFormats();
            }
            OnPropertyChanged(nameof(FormatsCache));
        }
    }
}
