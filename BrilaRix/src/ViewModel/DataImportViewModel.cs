/*
 * Backs a data import wizard that turns tabular data into one label per cell. The data can come
 * from an Excel workbook, a delimited text file, an XML file or an ODBC table or view. Each source
 * is read into the string grid Data. Reset wraps Data into the DataItem grid PreparedData and sets
 * the private zero-based bounds, and initFirstLastRowColumn turns those bounds into 1-based
 * spinner values and limits. Combine, exclude, prefix/suffix and range edits each replace
 * PreparedData with a new array and republish it as CurrentData. After Finish stores the wizard
 * grid, GenerateLabels walks PreparedData by row or by column, applies copies and collation, and
 * wraps each cell text in a Label.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.CodeView;
using BrilaRix.Converters;
using BrilaRix.Model;
using BrilaRix.Model.DB;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.ODBC;
using Excel;
using Ionic.Zip;
using Microsoft.Win32;
using Simplexcel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Label = BrilaRix.Model.Label;
using ControlResources = BrilaRix.Resources.Localization.Controls.Resources;
using MessageResources = BrilaRix.Resources.Localization.Messages.Resources;
using BrilaRix.Controls.Labels.DataImport;
using BrilaRix.Controls.Wizards.Toolkit;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public partial class DataImportViewModel : AbstractViewModel, IDataGenerator
    {
        #region Fields

        /// <summary>
        /// Show buttons on dialog
        /// </summary>
        readonly UICommand saveCommand;
        /// <summary>
        /// These two dialog buttons are passed to the prefix/suffix dialog. PrefixAndSuffix
        /// compares the dialog result with the saveCommand instance itself, so these same objects
        /// must be the ones handed to ShowDialog.
        /// </summary>
        readonly UICommand cancelCommand;
        /// <summary>
        /// Font sizes offered for any printer type other than the two embosser types handled in
        /// AvailableFonts; the getter copies this list into a new collection.
        /// </summary>
        public List<string> _regularFonts = new List<string>() { "6", "7", "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72", "144", "256" };
        /// <summary>
        /// Cached size list. Once the AvailableFonts getter builds it, later reads return it as is,
        /// even if Format's printer type changes.
        /// </summary>
        private ObservableCollection<string> _availableFonts;
        /// <summary>
        /// Zero-based, inclusive bounds of the selected range, counted in the rows and columns of
        /// the data as first loaded. Reset sets them to the whole grid and ImportPropertiesChanged
        /// narrows them. Exclude and CombineColumns lower _columnEnd. The 1-based spinner values
        /// are these plus one.
        /// </summary>
        int _rowStart;
        int _columnStart;
        int _rowEnd;
        int _columnEnd;

        #endregion

        #region Properties

        /// <summary>
        /// First grid's data
        /// </summary>
        public virtual string[,] Data { get; set; }

        /// <summary>
        /// Which datasource chosen
        /// </summary>
        public virtual int SelectedDataSource { get; set; }

        /// <summary>
        /// Show or hide browse panel
        /// </summary>
        public virtual Visibility IsOpenFileVisible { get; set; }

        /// <summary>
        /// Selected file
        /// </summary>
        public virtual string FileName { get; set; }

        /// <summary>
        /// Selected delimiter
        /// </summary>
        public virtual int DelimiterIndex { get; set; }

        /// <summary>
        /// Other delimiter (field)
        /// </summary>
        public virtual string OtherDelimiter { get; set; }

        /// <summary>
        /// Selected database from list (ODBC or OLE DB)
        /// </summary>
        public virtual int SelectedDataBase { get; set; }

        /// <summary>
        /// Selected column separator in select field
        /// </summary>
        public virtual string ColumnSeparator { get; set; }

        /// <summary>
        /// One column per line (field)
        /// </summary>
        public virtual bool OneColumnPerLineInLabel { get; set; }

        /// <summary>
        /// Excel sheets
        /// </summary>
        public virtual DataTableCollection ExcelDataTableCollection { get; set; }

        /// <summary>
        /// Selected excel form list
        /// </summary>
        public virtual DataTable SelectedExcelDataTable { get; set; }

        /// <summary>
        /// Found ODBC DSN list
        /// </summary>
        public virtual ObservableCollection<ODBCDSN> ODBCDataSources { get; set; }

        /// <summary>
        /// Selected ODBC dsn from list (ODBC)
        /// </summary>
        public virtual ODBCDSN SelectedODBCDataSources { get; set; }

       
        /// <summary>
        /// List of queries
        /// </summary>
        public virtual ObservableCollection<DataRow> Views { get; set; }

        /// <summary>
        /// Selected query
        /// </summary>
        public virtual DataRow SelectedView { get; set; }

        /// <summary>
        /// Heigth of preview grid
        /// </summary>
        public virtual int PreviewHeght { get; set; }

        /// <summary>
        /// Raw lines of the delimited file, kept so that ApplyDelimiter can split them again
        /// whenever the delimiter choice changes. It is null for other sources and after
        /// ClearFields.
        /// </summary>
        private List<string> FileData { get; set; }
        private XmlDocument XMLDoc { get; set; }
        /// <summary>
        /// Set when an ODBC data source is picked. OnSelectedViewChanged reads it to decide whether
        /// to put the table name in brackets in its query.
        /// </summary>
        private bool isExcel { get; set; }

        #endregion

        #region update #183154 Increase the response speed when changing the order of the rows/columns

        /// <summary>
        /// Grid columns as reported after the user reorders them. When this is set, GetIndexes
        /// reads each column's DisplayIndex from it instead of assuming that display order equals
        /// data order.
        /// </summary>
        public ObservableCollection<DataGridColumn> ColumnIndexes { get; set; }

        #endregion

      
        /// <summary>
        /// Message box service for dialogs
        /// </summary>
        protected internal virtual IMessageBoxService MessageBoxService { get { return null; } }

        /// <summary>
        /// Preview grid on import page
        /// </summary>
        public DataGrid DataImportGrid { get; set; }

       
        /// <summary>
        /// The service is found among the view's services by this key. Only PrefixAndSuffix uses
        /// it, to show the prefix/suffix editor.
        /// </summary>
        [ServiceProperty(Key = "PrefixSuffixDialogService")]
        protected virtual IDialogService PrefixSuffixDialogService
        {
            get { return null; }
        }

        /// <summary>
        /// Backing storage for SelectedTab. The setter stores the value and then raises the change
        /// notification itself.
        /// </summary>
        private int _selectedTab { get; set; }
        public virtual int SelectedTab {
            get { return _selectedTab; }
            set
            { 
                _selectedTab = value;
                this.RaisePropertyChanged(x => x.SelectedTab);
            }
        }

        /// <summary>
        /// Sizes for the font size list, chosen by printer type on the first read: one size for the
        /// PES 197 type, two for the PES 400 type, and the regular list otherwise. Format must be
        /// set before the first read, because the getter reads Format.PrinterType.
        /// </summary>
        public ObservableCollection<string> AvailableFonts
        {
            get
            {
                switch (Format.PrinterType.Name)
                {
                    case "PES 197 / PES 197E":
                        return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(new List<string> { "13" }));
                    case "PES 400":
                        return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(new List<string> { "9", "13" }));

                    default:
                        return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(_regularFonts));
                }
            }
            // Replaces the cache, so the next get returns this collection whatever the printer
            // type.
            set {
                _availableFonts = value;
            }
        }

        /// <summary>
        /// Start point of selectetd range
        /// </summary>
        public System.Drawing.Point StartPoint { get { return new System.Drawing.Point(_rowStart, _columnStart); } }

        /// <summary>
        /// Data in grid after applying delimiter
        /// </summary>
        public virtual PreparedData CurrentData { get; set; }

        /// <summary>
        /// Formatted data for data import grid
        /// </summary>
        public virtual DataItem[,] PreparedData { get; set; }

        /// <summary>
        /// Import row start
        /// </summary>
        public virtual int FirstRow { get; set; }

        /// <summary>
        /// Import row start minimum value
        /// </summary>
        public virtual decimal FirstRowMinValue { get; set; }

        /// <summary>
        /// Import row start maximum value
        /// </summary>
        public virtual decimal FirstRowMaxValue { get; set; }

        /// <summary>
        /// Import row end
        /// </summary>
        public virtual int LastRow { get; set; }

        /// <summary>
        /// Import row end minimum value
        /// </summary>
        public virtual decimal LastRowMinValue { get; set; }

        /// <summary>
        /// Import row end maximum value
        /// </summary>
        public virtual decimal LastRowMaxValue { get; set; }

        /// <summary>
        /// Import column start
        /// </summary>
        public virtual int FirstColumn { get; set; }

        /// <summary>
        /// Import column start minimum value
        /// </summary>
        public virtual decimal FirstColumnMinValue { get; set; }

        /// <summary>
        /// Import column start maximum value
        /// </summary>
        public virtual decimal FirstColumnMaxValue { get; set; }

        /// <summary>
        /// Import column end
        /// </summary>
        public virtual int LastColumn { get; set; }

        /// <summary>
        /// Import column end minimum value
        /// </summary>
        public virtual decimal LastColumnMinValue { get; set; }

        /// <summary>
        /// Import column end maximum value
        /// </summary>
        public virtual decimal LastColumnMaxValue { get; set; }

        /// <summary>
        /// Import direction
        /// </summary>
        public virtual bool Collate { get; set; }

        /// <summary>
        /// Quantity of copies for each label
        /// </summary>
        public virtual int Copies { get; set; }

        /// <summary>
        /// Quantity of copies minimum value
        /// </summary>
        public virtual decimal CopiesMinValue { get; set; }

        /// <summary>
        /// Count of labels to generate
        /// </summary>
        public virtual int Labels { get; set; }

        /// <summary>
        /// Count of labels to generate minimum value
        /// </summary>
        public virtual decimal LabelsMinValue { get; set; }

        /// <summary>
        /// Count of labels to generate maximum value
        /// </summary>
        public virtual decimal LabelsMaxValue { get; set; }

        /// <summary>
        /// Import by row field
        /// </summary>
        public virtual bool ImportByRow { get; set; }

        /// <summary>
        /// Import by column field
        /// </summary>
        public virtual bool ImportByColumn { get; set; }

        /// <summary>
        /// Insert before radio button
        /// </summary>
        public virtual bool InsertBefore { get; set; }

        /// <summary>
        /// Insert after raido button
        /// </summary>
        public virtual bool InsertAfter { get; set; }

        /// <summary>
        /// Insert into radio button
        /// </summary>
        public virtual bool InsertInto { get; set; }

        /// <summary>
        /// Visibility of combine columns block
        /// </summary>
        public virtual Visibility VisibilityOfCombineColumnsBlock { get; set; }

        /// <summary>
        /// Is 'combine columns' button is enabled
        /// </summary>
        public virtual bool IsEnabledCombineColumns { get; set; }

        /// <summary>
        /// Is 'prefix and suffix' button is enabled
        /// </summary>
        public virtual bool IsEnabledPrefixAndSuffix { get; set; }

        /// <summary>
        /// Is 'exclude' button is enabled
        /// </summary>
        public virtual bool IsEnabledExclude { get; set; }

        /// <summary>
        /// Generated format
        /// </summary>
        public virtual Format Format { get; set; }

        /// <summary>
        /// Finish button was clicked
        /// </summary>
        public virtual bool FinishClicked { get; set; }

        /// <summary>
        /// List of columns in current import data
        /// </summary>
        public virtual List<string> ColumnList { get; set; }

        /// <summary>
        /// Series object
        /// </summary>
        public virtual Series Series { get; set; }

        /// <summary>
        /// Is Across table visible on current printer
        /// </summary>
        public virtual bool IsAcrossTableEnebled { get; set; }

        /// <summary>
        /// Tabs headers
        /// </summary>
        public virtual List<string> Tabs { get; set; }

        /// <summary>
        /// Include blank labels
        /// </summary>
        public virtual bool IncludeEmptyCells { get; set; }



        #region Init

        /// <summary>
        /// Constructor.
        /// Adding two buttons to dialog.
        /// </summary>  
       public DataImportViewModel(Format format)
            : this()
        {
            // The chained parameterless constructor has already run, so its defaults (copies,
            // delimiter, source, ODBC list) are in place before the format-specific settings
            // below.
            Format = format;
            Format.Decoration.Font.Background = 0;

            // The browse panel and blank labels start enabled. The three tab headers come from
            // localized resources in Import, Formatting, Advanced order.
            IsOpenFileVisible = Visibility.Visible;
            IncludeEmptyCells = true;
            Tabs = new List<string>();
            Tabs.Add(ControlResources.Import);
            Tabs.Add(ControlResources.Formatting);
            Tabs.Add(ControlResources.Advanced);
            // Decoration is switched off for the two embosser printer types that IsEmbosser
            // recognises.
            IsDecorationEnabled = !IsEmbosser(format.PrinterType.Name);
            if (IsEmbosser(format.PrinterType.Name))
                Format.Decoration.Font.Size = format.Decoration.Font.Size;
        }

        /// <summary>
        /// Exact, case-sensitive match against the same two embosser type names that AvailableFonts
        /// treats specially.
        /// </summary>
        private static bool IsEmbosser(string printerType)
        {
            return new[] {"PES 197 / PES 197E", "PES 400"}.Contains(printerType);
        }

        public virtual bool IsDecorationEnabled { get; set; }

        /// <summary>
        /// Sets defaults for a new wizard: import by row, insert before, one copy, comma delimiter,
        /// data source 1, and the grid tools hidden or disabled. The save command's action does
        /// nothing and can always run; it only serves as the object the dialog returns on
        /// acceptance.
        /// </summary>
        public DataImportViewModel()
        {
            saveCommand = new UICommand()
            {
                Caption = ControlResources.Save,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(
                   x => { },
                   x => true)
            };
            cancelCommand = new UICommand()
            {
                Id = MessageBoxResult.Cancel,
                Caption = ControlResources.Cancel,
                IsCancel = true,
                IsDefault = false
            };



            // User and system DSNs are listed once, when the view model is built.
            ODBCDataSources = new ObservableCollection<ODBCDSN>(GetAllDataSourceNames());
            ImportByRow = true;
            InsertBefore = true;
            Copies = 1;
            CopiesMinValue = (decimal)1.0;
            IsEnabledCombineColumns = false;
            VisibilityOfCombineColumnsBlock = Visibility.Hidden;
            IsEnabledExclude = false;
            IsEnabledPrefixAndSuffix = false;
            // Index 2 selects comma in ApplyDelimiter; ClearFields restores the same default.
            DelimiterIndex = 2;
            SelectedDataSource = 1;
            Series = new Series { TableInfo = new TableSeriesInfo() };
        }
        #endregion

        /// <summary>
        /// Clears desendant fields on dialog
        /// </summary>
        public void ClearFields()
        {
            // Drops the loaded source and every selection so that a new source can be chosen.
            // PreparedData, CurrentData and the range bounds keep their values until the next
            // Reset.
            FileData = null;
            Data = null;
            // The browse panel is collapsed only when SelectedDataSource is 3; for any other
            // source it is shown.
            IsOpenFileVisible = SelectedDataSource == 3 ? Visibility.Collapsed : Visibility.Visible;
            FileName = null;
            DelimiterIndex = 2;
            OtherDelimiter = null;
            ExcelDataTableCollection = null;
            SelectedExcelDataTable = null;
            SelectedODBCDataSources = null;
            Views = null;
            SelectedView = null;
        }

    

        /// <summary>
        /// Uses the configured import folder when it is set and non-empty, and the user's Documents
        /// folder otherwise.
        /// </summary>
        public string GetImportDirectory()
        {
            var defaultDirectory = BrilaRix.Properties.Settings.Default.ImportFormatsFolder;
            return
                !string.IsNullOrEmpty(defaultDirectory)
                ? defaultDirectory
                : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// Show file open dialog, and reads data from file
        /// </summary>
        /// <param name="messageBoxService">Message box service for dialogs</param>
        public void OpenFile(IMessageBoxService messageBoxService)
        {
            // A null argument falls back to the injected MessageBoxService, and read errors are
            // then reported through that service.
            if (messageBoxService == null)
                messageBoxService = MessageBoxService;

            var openFileDialog = new OpenFileDialog
            {
                InitialDirectory = GetImportDirectory(),
                Filter = "Excel files (*.xls;*.xlsx;*.xlsm)|*.xls;*.xlsx;*.xlsm"
                    + "|Delimited files (*.csv;*.txt)|*.csv;*.txt"
                    + "|XML files (*.xml)|*.xml"
            };
            // ShowDialog returns a nullable bool. Only an explicit true reads a file, so
            // cancelling leaves all state unchanged.
            var result = openFileDialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                FileName = openFileDialog.FileName;
                // FilterIndex is 1-based; the filters, in the order of the Filter string, are the
                // Excel, text and XML sources.
                SelectedDataSource = (int)new[] { FileDBEnum.Excel, FileDBEnum.Text, FileDBEnum.XML }[openFileDialog.FilterIndex - 1];
                // Each source sets the preview grid height before reading, so the height changes
                // even if the read then fails and clears the fields.
                switch ((FileDBEnum)SelectedDataSource)
                {
                    case FileDBEnum.Excel:
                        PreviewHeght = 410;
                        ReadExcelFile(messageBoxService);
                        break;
                    case FileDBEnum.Text:
                        PreviewHeght = 290;
                        ReadDelimitedFile(messageBoxService);
                        break;
                    case FileDBEnum.XML:
                        PreviewHeght = 470;
                        ReadXMLFile(messageBoxService);
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Read data from file and split it by delimiter
        /// </summary>
        /// <param name="messageBoxService">Message box service for dialogs</param>
        internal void ReadDelimitedFile(IMessageBoxService messageBoxService)
        {
            // FileData is replaced before reading starts. If a read fails part way, ClearFields
            // then sets it to null.
            FileData = new List<string>();
            try
            {
                string nextLine;
                using (var reader = new StreamReader(FileName))
                {
                    // Every line is kept, empty ones included. An empty line splits into no fields
                    // and becomes a grid row of null cells.
                    while ((nextLine = reader.ReadLine()) != null)
                        FileData.Add(nextLine);

                    reader.Close();

                    // Splitting runs inside the try, so an exception while building the grid is
                    // reported like a read failure and clears the fields.
                    ApplyDelimiter();
                }
            }
            catch (Exception)
            {
                ClearFields();
                messageBoxService.Show(
                    MessageResources.CannotOpenFileMsg,
                    ControlResources.CannotOpenFile,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Apply delimiter and create Data field
        /// </summary>
        public void ApplyDelimiter()
        {
            // Splits every raw line with the chosen separator and pads the rows into a rectangular
            // grid as wide as the longest line; Reset then rebuilds the prepared data and bounds.
            // Nothing happens when no delimited file is loaded.
            var separator = new char[] { };
            var dividedFileData = new List<string[]>();
            var maxColumn = 0;
            if (FileData != null)
            {
                switch (DelimiterIndex)
                {
                    // Indexes 0 to 3 are tab, semicolon, comma and space. Any other index uses
                    // each character of OtherDelimiter as a separator of its own, so "|;" splits
                    // on either character.
                    case 0:
                        separator = new[] { '\t' };
                        break;
                    case 1:
                        separator = new[] { ';' };
                        break;
                    case 2:
                        separator = new[] { ',' };
                        break;
                    case 3:
                        separator = new[] { ' ' };
                        break;
                    default:
                        // An empty char array makes String.Split break on white-space characters,
                        // so an empty OtherDelimiter acts as white-space splitting.
                        separator = string.IsNullOrEmpty(OtherDelimiter)
                            ? new char[0]
                            : OtherDelimiter.ToCharArray();
                        break;
                }

                for (int i = 0; i < FileData.Count; i++)
                {
                    // RemoveEmptyEntries drops empty fields, so values shift left past gaps. With
                    // a comma, "c,,d" gives two fields, c and d, not three.
                    var splittedString = FileData[i].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    dividedFileData.Add(splittedString);
                    if (maxColumn < splittedString.Length)
                        maxColumn = splittedString.Length;
                }

                var splittedData = dividedFileData.ToArray();
                // Example: the lines "a,b,c" and "d" give maxColumn 3 and a 2×3 grid whose second
                // row is d, null, null. A file with no lines gives a 0×0 grid.
                var toGrid = new string[FileData.Count, maxColumn];
                for (int i = 0; i < toGrid.GetLength(0); i++)
                {
                    for (int j = 0; j < toGrid.GetLength(1); j++)
                    {
                        if (j < splittedData[i].Length)
                            toGrid[i, j] = splittedData[i][j];
                    }
                }

                // Data must be set before Reset, which sizes the bounds and PreparedData from it.
                Data = toGrid;
                Reset();
            }
        }


        /// <summary>
        /// Read XML file and create Data field
        /// </summary>
        /// <param name="messageBoxService">Message box service for dialogs</param>
        internal void ReadXMLFile(IMessageBoxService messageBoxService)
        {
            // The XML is read into a DataSet, flattened into one table, and copied into Data with
            // the column names as the first row. A table of 3 rows and 2 columns therefore gives a
            // 4×2 grid.
            try
            {
                var ds = new DataSet();
                var fs = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                ds.ReadXml(fs);
                fs.Close();
                
                var dataTable = JoinDataSetTables(ds);
                if (dataTable != null)
                {
                    // One extra row at the top holds the headers, so row i of the table lands in
                    // grid row i + 1.
                    var data = new string[dataTable.Rows.Count + 1, dataTable.Columns.Count];
                    for (int i = 0; i < data.GetLength(1); i++)
                    {
                        data[0, i] = dataTable.Columns[i].ColumnName;
                    }
                    for (int i = 1; i < data.GetLength(0); i++)
                    {
                        for (int j = 0; j < data.GetLength(1); j++)
                        {
                            // Convert.ToString turns DBNull into an empty string, so missing XML
                            // values become empty cells.
                            data[i, j] = Convert.ToString(dataTable.Rows[i - 1][j]);
                        }
                    }
                    Data = data;
                    Reset();
                }
            }
            catch (Exception)
            {
                ClearFields();
                messageBoxService.Show(
                        MessageResources.CannotOpenFileMsg,
                        ControlResources.CannotOpenFile,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Union all tables in dataset
        /// </summary>
        /// <param name="dataSet">Dataset from XML</param>
        /// <returns></returns>
        private DataTable JoinDataSetTables(DataSet dataSet)
        {
            // Builds one flat table from every table the XML produced, skipping any table named
            // "dataroot". Each visible column of each table is added once. Then only leaf rows are
            // copied, each filled with its own values and those of its ancestors, so nested XML
            // becomes one row per innermost record.
            var table = new DataTable("JoinTable");
            foreach (DataTable currentTable in dataSet.Tables)
            {
                if (currentTable.TableName != "dataroot")
                {
                    foreach (DataColumn col in currentTable.Columns)
                    {
                        // Hidden columns are not imported. These include the relation keys that
                        // ReadXml adds for nested elements.
                        if (col.ColumnMapping != MappingType.Hidden)
                        {
                            var name = col.ColumnName;
                            int i = 1;
                            // A name that is already taken gets a number appended: a second "name"
                            // becomes "name1" and a third becomes "name2".
                            while (table.Columns.Contains(name))
                                name = string.Format("{0}{1}", col.ColumnName, i++);

                            // The source column is renamed too. appendDataToRow copies by the
                            // source column's name, so it writes into the matching column of the
                            // joined table.
                            col.ColumnName = name;
                            table.Columns.Add(name, col.DataType);
                        }
                    }
                }
            }

            // Rows are copied in a second pass, after every table has added its columns, so each
            // new row has room for values from all nesting levels.
            foreach (DataTable currentTable in dataSet.Tables)
            {
                if (currentTable.TableName != "dataroot")
                {
                    buildJoinTable(currentTable, table);
                }
            }

            return table;
        }

        /// <summary>
        /// Appending rows in dataTable
        /// </summary>
        /// <param name="dataTable">Table to append</param>
        /// <param name="originTable">Clear table with new columns</param>
        private void buildJoinTable(DataTable dataTable, DataTable originTable)
        {
            // Only rows with no children become output rows. A parent row is never emitted on its
            // own; its values reach the output through appendDataToRow for each of its
            // descendants.
            foreach (DataRow row in dataTable.Rows)
            {
                if (!hasChild(row))
                {
                    var newRow = originTable.NewRow();
                    appendDataToRow(newRow, row);
                    originTable.Rows.Add(newRow);
                }
            }
        }

        /// <summary>
        /// Check if row has child
        /// </summary>
        /// <param name="row">Checking row</param>
        /// <returns></returns>
        private bool hasChild(DataRow row)
        {
            // Checks every child relation of the row's table. One child row in any relation is
            // enough to return true; a row in a table with no child relations is a leaf.
            foreach (DataRelation childRelation in row.Table.ChildRelations)
            {
                if (row.GetChildRows(childRelation).Length > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Filling cells in new row 
        /// </summary>
        /// <param name="newRow">Currnet new empty row</param>
        /// <param name="row">Row with data</param>
        private void appendDataToRow(DataRow newRow, DataRow row)
        {
            // Copies the row's visible values, then recurses into each parent row so that the
            // ancestors' fields land in the same new row. Example: an order row with three item
            // children yields three output rows, each carrying the order's fields next to its
            // item's fields.
            foreach (DataColumn col in row.Table.Columns)
            {
                if (col.ColumnMapping != MappingType.Hidden)
                {
                    newRow[col.ColumnName] = row[col.ColumnName];
                }
            }
            // Parent values never overwrite child values, because the renaming in
            // JoinDataSetTables gives every joined column a distinct name.
            foreach (DataRelation parentReation in row.Table.ParentRelations)
            {
                appendDataToRow(newRow, row.GetParentRow(parentReation));
            }
        }


        /// <summary>
        /// Read Microsoft Excel and create Data field
        /// </summary>
        /// <param name="messageBoxService">Message box service for dialogs</param>
        private void ReadExcelFile(IMessageBoxService messageBoxService)
        {
            // Loads every worksheet into ExcelDataTableCollection, selects the first sheet and
            // converts it to Data through ApplyExcel. An out-of-memory error shows a file-too-big
            // message and any other error shows the cannot-open message; both clear the fields.
            try
            {
                var stream = File.Open(FileName, FileMode.Open, FileAccess.Read);
                IExcelDataReader excelReader;
                // ".xls" (in any case) opens the binary format and anything else, including .xlsx
                // and .xlsm, opens the Open XML format.
                if (FileName.EndsWith("xls", StringComparison.OrdinalIgnoreCase))
                {
                    excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
                }
                else
                {
                    excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                }

                // AsDataSet yields one DataTable per worksheet, which feeds the sheet selector.
                DataSet result = excelReader.AsDataSet();

                ExcelDataTableCollection = result.Tables;

                excelReader.Close();

                // If the workbook yields no sheets, SelectedExcelDataTable keeps the value it had
                // before this read.
                if (ExcelDataTableCollection != null && ExcelDataTableCollection.Count > 0)
                {
                    SelectedExcelDataTable = ExcelDataTableCollection[0];
                }
                ApplyExcel();
            }
            catch (OutOfMemoryException)
            {
                ClearFields();
                messageBoxService.Show(
                    MessageResources.FileTooBig,
                    ControlResources.FileTooBig,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
            catch (Exception)
            {
                ClearFields();
                messageBoxService.Show(
                    MessageResources.CannotOpenFileMsg,
                    ControlResources.CannotOpenFile,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Apply excel data and create Data field
        /// </summary>
        public void ApplyExcel()
        {
            // Converts the selected table, whether an Excel sheet or an ODBC result, into the
            // string grid Data cell by cell and rebuilds PreparedData through Reset. Nothing
            // happens when no table is selected. Every row has the table's column count, so
            // maxColumns ends at that count; a table with no rows gives a 0×0 grid.
            if (SelectedExcelDataTable != null)
            {
                var excelData = new string[SelectedExcelDataTable.Rows.Count][];
                int maxColumns = 0;
                for (int i = 0; i < SelectedExcelDataTable.Rows.Count; i++)
                {
                    var row = SelectedExcelDataTable.Rows[i];
                    excelData[i] = new string[SelectedExcelDataTable.Columns.Count];
                    if (maxColumns < SelectedExcelDataTable.Columns.Count)
                        maxColumns = SelectedExcelDataTable.Columns.Count;

                    for (int j = 0; j < SelectedExcelDataTable.Columns.Count; j++)
                    {
                        var column = SelectedExcelDataTable.Columns[j];
                        excelData[i][j] = Convert.ToString(row[column]);
                    }
                }
                var toGrid = new string[SelectedExcelDataTable.Rows.Count, maxColumns];
                for (int i = 0; i < toGrid.GetLength(0); i++)
                {
                    for (int j = 0; j < toGrid.GetLength(1); j++)
                    {
                        if (j < excelData[i].Length)
                            toGrid[i, j] = excelData[i][j];
                    }
                }

                Data = toGrid;
                Reset();
            }
        }

        /// <summary>
        /// Open combine cells manager in grid
        /// </summary>
        public void OpenCombineColumnsSettings()
        {
            // Shows the combine options block and disables the combine button. The next selection
            // change hides the block again and re-evaluates the button.
            VisibilityOfCombineColumnsBlock = Visibility.Visible;
            IsEnabledCombineColumns = false;
        }

        /// <summary>
        /// Combine cells in first combine column
        /// </summary>
        /// <param name="SelectedCells">Selected cells in grid</param>
        public void CombineColumns(IList<DataGridCellInfo> SelectedCells)
        {
            // Merges the selected columns, taken in display order, into one column in every row.
            // The merged cell takes the place of the leftmost selected column and the other
            // selected columns disappear, so the width drops by count − 1: five columns with three
            // merged leave three.
            var columns = getSelectedColumns(SelectedCells);
            columns.Sort();
            // Each selected display index is turned into a data column index by finding the entry
            // of GetIndexes that equals it.
            var tmp = GetIndexes();
            for (int i = 0; i < columns.Count; i++)
            {
                columns[i] = tmp.IndexOf(c => c == columns[i]);
            }

            DataItem[,] newDataImport = new DataItem[PreparedData.GetLength(0), PreparedData.GetLength(1) - (columns.Count - 1)];
            for (int i = 0; i < PreparedData.GetLength(0); i++)
            {
                int index = 0, ind = 0;
                for (int j = 0; j < PreparedData.GetLength(1); j++)
                {
                    // j walks display positions, and current is the data column shown at position
                    // j. This writes the new array in display order.
                    var current = tmp.IndexOf(c => c == j);
                    if (columns.Contains(current) == false)
                    {
                        newDataImport[i, ind++] = PreparedData[i, current];
                    }
                    else
                    {
                        // The merged value is written only at the first merged column. The other
                        // merged columns are skipped, which removes them from the result.
                        if (current == columns[0])
                        {
                            var resultValue = new StringBuilder();
                            var prefix = new StringBuilder();
                            var suffix = new StringBuilder();
                            for (int k = 0; k < columns.Count; k++)
                            {
                                // Each part keeps its own prefix and suffix. Example: values x, y,
                                // z with separator "-" give "x-y-z". With one column per line as
                                // well, x- and y- are each followed by a line break, then z.
                                resultValue.Append(PreparedData[i, columns[k]].Prefix);
                                resultValue.Append(PreparedData[i, columns[k]].Value);
                                resultValue.Append(PreparedData[i, columns[k]].Suffix);
                                if (k < columns.Count - 1)
                                {
                                    if (!string.IsNullOrEmpty(ColumnSeparator))
                                    {
                                        resultValue.Append(ColumnSeparator);
                                    }

                                    if (OneColumnPerLineInLabel)
                                    {
                                        resultValue.Append(Environment.NewLine);
                                    }
                                }
                            }
                            // The merged cell gets an empty prefix and suffix, because the parts'
                            // prefixes and suffixes are already in its value. Its delimiter
                            // settings come from the first merged column.
                            newDataImport[i, ind++] = new DataItem(resultValue.ToString(), PreparedData[i, current].DelimiterIndex, prefix.ToString(), suffix.ToString(), PreparedData[i, current].OtherDelimiter);
                        }
                    }
                }
            }
            // _columnEnd goes down by one for each merged column beyond the first. The
            // bounds are then rebuilt from it.
            _columnEnd -= columns.Count - 1;
            PreparedData = newDataImport;
            CurrentData = new PreparedData { Rows = PreparedData, StartPoint = StartPoint };
            checkRowsColumns();

            // The merge options are reset after each merge, so the next merge starts with no
            // separator and no line breaks.
            OneColumnPerLineInLabel = false;
            ColumnSeparator = string.Empty;
        }

        /// <summary>
        /// Make a list of indexes for columns
        /// </summary>
        /// <returns>List of indexes</returns>
        private int[] GetIndexes()
        {
            //update #183154 Increase the response speed when changing the order of the rows/columns
            if (ColumnIndexes != null)
                return ColumnIndexes.Select(c => c.DisplayIndex).ToArray();
            // When no reorder has been recorded, display order equals data order, so the identity
            // mapping 0, 1, 2, … is returned for the current width. Without prepared data the
            // result is null.
            if (CurrentData?.Rows != null)
            {
                int[] dataIndexes = new int[CurrentData.Rows.GetLength(1)];
                for (int i = 0; i < dataIndexes.Length; i++)
                {
                    dataIndexes[i] = i;
                }
                return dataIndexes;
            }

            return null;
        }

        /// <summary>
        /// Open 'prefix and suffix' manager
        /// </summary>
        /// <param name="SelectedCells">Selected cells in grid</param>
        public void PrefixAndSuffix(IList<DataGridCellInfo> SelectedCells)
        {
            // Opens the editor only when a cell is selected, and fills it from the first selected
            // cell. On Save, the edited delimiter, prefix and suffix go to every selected cell and
            // the cell values stay unchanged. Cancelling changes nothing.
            if (getSelectedColumns(SelectedCells).Count > 0)
            {
                PrefixSuffixViewModel model = ViewModelSource.Create(() => new PrefixSuffixViewModel());
                // Edits go into a copy of the array, which becomes PreparedData only on Save.
                var newDataImport = (DataItem[,])PreparedData.Clone();
                var selectedRow = ((DataRowView)SelectedCells[0].Item).Row;
                // The grid row's position in its DataTable is used as the row index into
                // PreparedData.
                var selectedRowIndex = selectedRow.Table.Rows.IndexOf(selectedRow);
                // Dialog starts from the values of the first selected cell. The column's display
                // index is mapped back to the data column index.
                var indexes = GetIndexes();
                var selectedDataItem = newDataImport[selectedRowIndex, Array.IndexOf(indexes, SelectedCells[0].Column.DisplayIndex)];
                model.Item = new DataItem(selectedDataItem.Value, selectedDataItem.DelimiterIndex, selectedDataItem.Prefix, selectedDataItem.Suffix, selectedDataItem.OtherDelimiter); ;
                List<UICommand> commands = new List<UICommand>() { saveCommand, cancelCommand };
                var title = ControlResources.PrefixAndSuffix;
                // The dialog returns the UICommand that was chosen; only the saveCommand instance
                // counts as acceptance.
                if (PrefixSuffixDialogService.ShowDialog(commands, title, model) == saveCommand)
                {
                    foreach (var cell in SelectedCells)
                    {
                        var cellRow = ((DataRowView)cell.Item).Row;
                        var cellRowIndex = cellRow.Table.Rows.IndexOf(cellRow);
                        var cellColumnIndex = Array.IndexOf(indexes, cell.Column.DisplayIndex);
                        newDataImport[cellRowIndex, cellColumnIndex].DelimiterIndex = model.Item.DelimiterIndex;
                        newDataImport[cellRowIndex, cellColumnIndex].Suffix = model.Item.Suffix;
                        newDataImport[cellRowIndex, cellColumnIndex].Prefix = model.Item.Prefix;
                        newDataImport[cellRowIndex, cellColumnIndex].OtherDelimiter = model.Item.OtherDelimiter;
                    }
                    PreparedData = newDataImport;
                    CurrentData = new PreparedData { Rows = PreparedData, StartPoint = StartPoint };
                }
            }
        }

        /// <summary>
        /// List indexes of cells selected in grid
        /// </summary>
        /// <param name="SelectedCells">Selected cells in grid</param>
        /// <returns>List of selected indexes</returns>
        private List<int> getSelectedColumns(IList<DataGridCellInfo> SelectedCells)
        {
            // Collects the distinct display indexes of the selected cells in selection order, so a
            // column with several selected cells counts once.
            var selectedColumns = new List<int>();
            foreach (var cellInfo in SelectedCells)
            {
                if (!selectedColumns.Contains(cellInfo.Column.DisplayIndex))
                {
                    selectedColumns.Add(cellInfo.Column.DisplayIndex);
                }
            }
            return selectedColumns;
        }

        /// <summary>
        /// Excluding cells that are in selected columns.
        /// </summary>
        /// <param name="SelectedCells">Selected cells in grid</param>
        public void Exclude(IList<DataGridCellInfo> SelectedCells)
        {
            // Removes every column that has a selected cell from all rows, keeps the other columns
            // in their data order, and lowers the column bound by the number removed.
            var selectedColumns = getSelectedColumns(SelectedCells);
            // Selected columns are compared by display index against each data column's
            // display index, so they match in any column order.
            var indexes = GetIndexes();
            DataItem[,] newDataImport = new DataItem[PreparedData.GetLength(0), PreparedData.GetLength(1) - selectedColumns.Count];
            for (int i = 0; i < PreparedData.GetLength(0); i++)
            {
                for (int j = 0, m = 0; j < PreparedData.GetLength(1); j++)
                {
                    if (!selectedColumns.Contains(indexes[j]))
                    {
                        newDataImport[i, m] = PreparedData[i, j];
                        m++;
                    }
                }
            }
            // Example: column bounds 0–5 with two columns excluded become 0–3. checkRowsColumns
            // then rebuilds the spinner limits from the new bounds.
            _columnEnd -= selectedColumns.Count;
            PreparedData = newDataImport;
            CurrentData = new PreparedData { Rows = PreparedData, StartPoint = StartPoint };
            checkRowsColumns();
        }

        /// <summary>
        /// Formatting raw data
        /// </summary>
        public void Reset()
        {
            // Restores the full range: the zero-based bounds cover all of Data again before Data
            // is wrapped.
            _rowStart = 0;
            _columnStart = 0;
            _rowEnd = Data.GetLength(0) - 1;
            _columnEnd = Data.GetLength(1) - 1;
            if (Data != null)
            {

                DataItem[,] inData = new DataItem[Data.GetLength(0), Data.GetLength(1)];
                for (int i = 0; i < Data.GetLength(0); i++)
                {
                    for (int j = 0; j < Data.GetLength(1); j++)
                    {
                        // Each raw string, including the null cells of short rows, is wrapped in
                        // its own DataItem.
                        inData[i, j] = new DataItem(Data[i, j]);
                    }
                }
                PreparedData = inData;
                CurrentData = new PreparedData { Rows = PreparedData, StartPoint = StartPoint };
                // All five groups are refreshed, so any earlier range, label count and column list
                // are replaced.
                initFirstLastRowColumn(true, true, true, true, true);
            }
        }

        /// <summary>
        /// Initialization of first/last row/column in 'import settings'
        /// </summary>
        /// <param name="firstRow"></param>
        /// <param name="lastRow"></param>
        /// <param name="firstColumn"></param>
        /// <param name="lastColumn"></param>
        /// <param name="labels"></param>
        private void initFirstLastRowColumn(bool firstRow, bool lastRow, bool firstColumn, bool lastColumn, bool labels)
        {
            // Publishes the bounds as 1-based spinner values and limits, and also sets the label
            // count and the column letter list; the flags choose which groups are refreshed.
            // Example: a 10×4 grid after Reset gives rows 1–10, columns 1–4 and, with 2 copies, 80
            // labels.
            if (PreparedData != null)
            {
                //data has rows
                if (PreparedData.GetLength(0) > 0)
                {
                    if (firstRow)
                    {
                        FirstRow = _rowStart + 1;
                        FirstRowMinValue = _rowStart + 1;
                        FirstRowMaxValue = _rowEnd + 1;
                    }
                    if (lastRow)
                    {
                        LastRowMinValue = _rowStart + 1;
                        LastRowMaxValue = _rowEnd + 1;
                        LastRow = _rowEnd + 1;
                    }
                }
                else
                {
                    // With no rows, every row value and limit is set to 0 so that the spinners
                    // cannot move; columns are handled the same way below.
                    FirstRow = 0;
                    FirstRowMinValue = 0;
                    FirstRowMaxValue = 0;
                    LastRow = 0;
                    LastRowMinValue = 0;
                    LastRowMaxValue = 0;
                }
                //data has columns
                if (PreparedData.GetLength(1) > 0)
                {
                    if (firstColumn)
                    {
                        FirstColumn = _columnStart + 1;
                        FirstColumnMinValue = _columnStart + 1;
                        FirstColumnMaxValue = _columnEnd + 1;
                    }
                    if (lastColumn)
                    {
                        LastColumn = _columnEnd + 1;
                        LastColumnMinValue = _columnStart + 1;
                        LastColumnMaxValue = _columnEnd + 1;
                    }
                }
                else
                {
                    FirstColumn = 0;
                    FirstColumnMinValue = 0;
                    FirstColumnMaxValue = 0;
                    LastColumn = 0;
                    LastColumnMinValue = 0;
                    LastColumnMaxValue = 0;
                }

                // The label count is every cell of the prepared grid, empty ones included, times
                // Copies. It is also used as the upper limit of the label spinner.
                int resultLabels = PreparedData.GetLength(0) * PreparedData.GetLength(1);
                //initialization of 'labels count to gen.' control
                if (labels)
                {
                    Labels = resultLabels * Copies;
                }

                LabelsMinValue = 1;
                LabelsMaxValue = Labels;
            }

            var list = new List<string>();
            // Lists letter names for columns _columnStart through _columnEnd, as produced by
            // StringArrayToDataViewConverter.IntToLetters for each zero-based index.
            for (int i = _columnStart; i < LastColumnMaxValue; i++)
            {
                list.Add(StringArrayToDataViewConverter.IntToLetters(i));
            }
            ColumnList = list;
        }

        /// <summary>
        /// start/end row/column checking
        /// </summary>
        private void checkRowsColumns()
        {
            // Refreshes all spinner values and limits after an edit has changed PreparedData or
            // the bounds. Nothing happens when there is no data.
            if (PreparedData != null)
            {
                initFirstLastRowColumn(true, true, true, true, true);
            }
        }

        /// <summary>
        /// Import settings changed, check them
        /// </summary>
        /// <param name="SelectedCells">Selected cells in grid</param>
        public void ImportPropertiesChanged(IList<DataGridCellInfo> SelectedCells)
        {
            // Uses the injected message box service; the overload below takes one explicitly.
            ImportPropertiesChanged(SelectedCells, MessageBoxService);
        }

        /// <summary>
        /// The same check with the given message box service (a view model made without a view has none).
        /// </summary>
        public void ImportPropertiesChanged(IList<DataGridCellInfo> SelectedCells, IMessageBoxService messageBoxService)
        {
            // Checks the 1-based first/last row and column values and, when both pairs are in
            // order, trims PreparedData to that range. Both error messages can appear in one call.
            bool validate = true;
            if (FirstRow > LastRow)
            {
                messageBoxService.Show(
                    MessageResources.FirstRowMoreThanLastRow,
                    ControlResources.DataImportError,
                    MessageBoxButton.OK,
                    MessageBoxImage.Stop);
                validate = false;
            }

            if (FirstColumn > LastColumn)
            {
                messageBoxService.Show(
                    MessageResources.FirstColumnMoreThanLastColumn,
                    ControlResources.DataImportError,
                    MessageBoxButton.OK,
                    MessageBoxImage.Stop);
                validate = false;
            }

            // The non-short-circuit & evaluates both operands; with plain bools the result is the
            // same as &&.
            if (PreparedData != null & validate)
            {
                // startEn and startCol are offsets from the previous start, because PreparedData
                // already begins at the old _rowStart and _columnStart. Example: 10 rows trimmed
                // to rows 3–8 copies indexes 2–7, six rows. Changing the first row to 4 afterwards
                // skips one more row of the trimmed array.
                var startEn = FirstRow - 1 - _rowStart;
                _rowStart = FirstRow - 1;
                var startCol = FirstColumn - 1 - _columnStart;
                _columnStart = FirstColumn - 1;
                _rowEnd = LastRow - 1;
                _columnEnd = LastColumn - 1;
                var resultRow = _rowEnd - _rowStart + 1;
                var resultCol = _columnEnd - _columnStart + 1;

                DataItem[,] newDataImport = new DataItem[resultRow, resultCol];
                // Each loop stops at whichever array ends first, so any cell of the new array with
                // no source cell stays null.
                for (int i = startEn, k = 0; i < PreparedData.GetLength(0) && k < newDataImport.GetLength(0); k++, i++)
                {
                    for (int j = startCol, m = 0; j < PreparedData.GetLength(1) && m < newDataImport.GetLength(1); m++, j++)
                    {
                        newDataImport[k, m] = PreparedData[i, j];
                    }
                }
                PreparedData = newDataImport;
                CurrentData = new PreparedData { Rows = PreparedData, StartPoint = StartPoint };
                // The new bounds become the spinner minima and maxima, so later edits can only
                // narrow the range further until the next Reset.
                checkRowsColumns();
            }
        }

        #region update #183154 Increase the response speed when changing the order of the rows/columns
        /// <summary>
        /// Changing columns order
        /// </summary>
        /// <param name="args"></param>
        public void ImportGridColumnReordered(ObservableCollection<DataGridColumn> args)
        {
            // Stores the columns after a reorder so that GetIndexes can map display positions to
            // data columns.
            ColumnIndexes = args;
        }
        #endregion

        /// <summary>
        /// If selection in grid changes, check availability of buttons. 
        /// </summary>
        /// <param name="SelectedCells">Selected cells in grid</param>
        public void ImportGridSelectionChanged(IList<DataGridCellInfo> SelectedCells)
        {
            // Any selection enables exclude and prefix/suffix. Combine is enabled only for two or
            // more columns that are next to each other in display order, and every change hides
            // the combine block. Example: display columns 1, 2, 3 enable combine, while 1 and 3 do
            // not.
            IsEnabledCombineColumns = false;
            VisibilityOfCombineColumnsBlock = Visibility.Hidden;
            IsEnabledExclude = SelectedCells.Count > 0;
            IsEnabledPrefixAndSuffix = SelectedCells.Count > 0;
            if (SelectedCells.Count > 0)
            {
                var selectedColumns = getSelectedColumns(SelectedCells);
                if (selectedColumns.Count > 1)
                {
                    selectedColumns.Sort();
                    IsEnabledCombineColumns = true;
                    for (int i = 0; i < selectedColumns.Count - 1; i++)
                    {
                        if (selectedColumns[i + 1] - selectedColumns[i] != 1)
                        {
                            IsEnabledCombineColumns = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Init Format
        /// </summary>
        /// <param name="format">Current edit format</param>
        public void InitFormat(Format format)
        {
            Format = format;
        }

        #region Generate labels

        /// <summary>
        /// Fills the given list with one pass over all prepared cells. GenerateLabelsData runs it
        /// once, or Copies times when collating.
        /// </summary>
        private delegate void FillSetDelegate(List<string> result);

        /// <summary>
        /// Generate formatted label array from imported raw data
        /// </summary>
        /// <param name="dataImportGrid">Grid with imported data import settings</param>
        /// <returns>Collection of labels</returns>
        public List<string> GenerateLabelsData(DataGrid dataImportGrid)
        {
            //delegate for filling result array
            FillSetDelegate funcFill = delegate (List<string> result)
            {
                // ImportByRow makes rows the outer loop and columns the inner one; otherwise
                // columns lead. A 2×2 grid a b / c d gives a, b, c, d by row and a, c, b, d by
                // column.
                for (int i = 0; i < PreparedData.GetLength(!ImportByRow ? 1 : 0); i++)
                {
                    for (int j = 0; j < PreparedData.GetLength(ImportByRow ? 1 : 0); j++)
                    {
                        // Grid columns can be reordered by the user, so the display position is
                        // mapped back to the data column before reading the cell.
                        var temp = PreparedData[ImportByRow ? i : j, getDataIndexByDisplayIndex(dataImportGrid.Columns, ImportByRow ? j : i)];
                        // Without collation each cell is repeated Copies times in a row, so cells
                        // a, b with 2 copies give a, a, b, b. Collation repeats the whole pass
                        // instead and gives a, b, a, b. With Copies at 0 or below, neither mode
                        // produces any text.
                        if (!Collate)
                        {
                            for (int k = 0; k < Copies; k++)
                            {
                                result.Add(temp.ToString());
                            }
                        }
                        else
                        {
                            result.Add(temp.ToString());
                        }
                    }
                }
            };

            var cellTexts = new List<string>();
            if (Collate)
            {
                for (int i = 0; i < Copies; i++)
                {
                    funcFill(cellTexts);
                }
            }
            else
            {
                funcFill(cellTexts);
            }

            return cellTexts;
        }


        /// <summary>
        /// Returns the position, in the grid's column collection, of the column shown at
        /// displayIndex. If no column has that display index, the display index itself is returned.
        /// </summary>
        private int getDataIndexByDisplayIndex(ObservableCollection<DataGridColumn> columns, int displayIndex)
        {
            int result = displayIndex;
            for (int i = 0; i < columns.Count; i++)
            {
                if (displayIndex == columns[i].DisplayIndex)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// On finish    
        /// </summary>
        /// <param name="args"></param>
        public void Finish(RoutedEventArgs args)
        {
            // Takes the import grid from the wizard's current page, which must be a
            // DataImportPage3, and keeps it for GenerateLabels. Finish must therefore run before
            // FillWithContent or GenerateLabels.
            DataImportGrid = ((DataImportPage3)(((Wizard)args.OriginalSource).CurrentPage.Content)).ImportGrid;
            FinishClicked = true;
        }

        public Document FillWithContent(Document document)
        {
            // Replaces the document's labels with newly generated ones and returns the same
            // document.
            document.Labels = GenerateLabels();
            return document;
        }

        public List<Label> GenerateLabels()
        {
            // Each generated string, one per cell copy, becomes a label with one paragraph holding
            // one text part.
            var list = GenerateLabelsData(DataImportGrid);
            var labels = new List<Label>();
            foreach (var stLine in list)
            {
                // Empty and null cells produce no label unless blank labels are included.
                if (IncludeEmptyCells || !string.IsNullOrEmpty(stLine))
                {
                    TextPart text = new TextPart { Text = stLine };
                    Paragraph paragraph = new Paragraph { Content = new List<ContentItem>() };
                    paragraph.Content.Add(text);
                    labels.Add(new Label { InlineContent = new List<ContentItem>() { paragraph } });
                }
            }
            return labels;
        }

        #endregion

        #region ODBC

        private List<ODBCDSN> GetAllDataSourceNames()
        {
            // User DSNs come first, then system DSNs. A null or empty list from either side is
            // skipped.
            List<ODBCDSN> dataSourceNames = new List<ODBCDSN>();
            ODBCDSN[] userDSNList = ODBCManager.GetUserDSNList();
            if (userDSNList != null && userDSNList.Length > 0)
            {
                dataSourceNames.AddRange(userDSNList);
            }
            ODBCDSN[] systemDSNList = ODBCManager.GetSystemDSNList();
            if (systemDSNList != null && systemDSNList.Length > 0)
            {
                dataSourceNames.AddRange(systemDSNList);
            }
            return dataSourceNames;
        }

        /// <summary>
        /// Opens the chosen DSN and puts the schema rows of its tables, then of its views, into
        /// Views for the selector. On any failure Views is set to null and the error text is shown
        /// in a message box directly, not through the service. A null selection does nothing.
        /// </summary>
        public void OnSelectedODBCDataSourcesChanged(ODBCDSN oldValue)
        {
            if (SelectedODBCDataSources != null)
            {
                // The connection string names only the DSN, so every other connection setting
                // comes from the DSN's own configuration.
                using (var connection = new OdbcConnection("DSN=" + SelectedODBCDataSources.GetDSNName()))
                {
                    try
                    {
                        connection.Open();
                        var tables = connection.GetSchema("TABLES");
                        var views = connection.GetSchema("VIEWS");

                        //Query list
                        Views = new ObservableCollection<DataRow>();
                        DataRow[] rows = new DataRow[tables.Rows.Count];
                        tables.Rows.CopyTo(rows, 0);
                        Views.AddRange(rows);
                        rows = new DataRow[views.Rows.Count];
                        views.Rows.CopyTo(rows, 0);
                        Views.AddRange(rows);

                        // Remembers whether the ODBC source reports "EXCEL" as its data source: its
                        // sheets are named in brackets when read.
                        isExcel = connection.DataSource == "EXCEL";

                        connection.Close();
                    }
                    catch (Exception ex)
                    {
                        Views = null;
                        MessageBox.Show(string.Format(MessageResources.CannotExecuteQuery, ex.Message), ControlResources.ERROR, MessageBoxButton.OK);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the chosen table or view of the ODBC data source into the data, as an Excel file is read.
        /// </summary>
        public void OnSelectedViewChanged()
        {
            // The TABLE_NAME column of the selected schema row names the table or view, and the
            // query reads all of its rows and columns. For an Excel source the name is put in
            // brackets; for other sources it is used as is. Errors are shown in a message box.
            if (SelectedView != null)
            {
                using (var connection = new OdbcConnection("DSN=" + SelectedODBCDataSources.GetDSNName()))
                {
                    try
                    {
                        string name = Convert.ToString(SelectedView["TABLE_NAME"]);
                        var dataSet = new DataSet();
                        new OdbcDataAdapter("SELECT * FROM " + (isExcel ? "[" + name + "]" : name), connection).Fill(dataSet, name);
                        // The result is stored like a one-sheet workbook, so ApplyExcel builds
                        // Data from it in the same way as from an Excel sheet.
                        ExcelDataTableCollection = dataSet.Tables;
                        SelectedExcelDataTable = ExcelDataTableCollection[0];
                        ApplyExcel();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(string.Format(MessageResources.CannotExecuteQuery, ex.Message), ControlResources.ERROR, MessageBoxButton.OK);
                    }
                }
            }
        }
        #endregion
    }
}
