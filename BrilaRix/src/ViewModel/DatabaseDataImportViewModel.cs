/*
 * Imports rows from SQL Server, Oracle or Access into a grid that the user edits, then turns the
 * grid cells into label text. The connection strings are built from Server, UserName, Password,
 * Database or FileName. A query is either written by hand or assembled by BuildJoinQuery from the
 * selected tables and their key columns, and LoadSQLDataRaw runs it through the provider's
 * integration class. LoadSQLData stores the rows as strings in Data, and Reset copies them into
 * the editable DataItem grid PreparedData. Every grid operation (combine, exclude, prefix and
 * suffix, copies, range crop) replaces PreparedData, rebuilds CurrentData and calls
 * TranslateDataIntoColumns. GenerateLabelsData reads PreparedData by row or by column for label
 * generation.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using BrilaRix.Annotations;
using BrilaRix.CommonUtils;
using BrilaRix.Converters;
using BrilaRix.database;
using BrilaRix.Model;
using BrilaRix.Model.DB;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model.Wizard;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Properties;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.CodeView;
using DevExpress.Xpf.Ribbon;
using RelayCommand = BrilaRix.Infrastructure.RelayCommand;
using Label = BrilaRix.Model.Label;
using BrilaRix.Controls.Wizards;
using Wizard = BrilaRix.Controls.Wizards.Toolkit.Wizard;

namespace BrilaRix.ViewModel;

/// <summary>
/// View model for the database import wizard, and also the IDataGenerator that fills a Document
/// with one label per generated string. It raises its own PropertyChanged, and OnPropertyChanged
/// can also start a background database listing.
/// </summary>
[POCOViewModel]
public class DatabaseDataImportViewModel: AbstractViewModel, IDataGenerator, INotifyPropertyChanged
{
	private string fileName;
	/// <summary>
	/// Query result as strings, indexed [row, column]; a null database value stays a null cell.
	/// Reset rebuilds PreparedData from this array.
	/// </summary>
	private string[,] data;
	private int selectedDataSource;
	private int delimiterIndex;
	private string columnSeparator;
	private bool oneColumnPerLineInLabel;
	private bool hasNoData;
	private ObservableCollection<DataGridColumn> columnIndexes;
	private bool isDecorationEnabled;
	/// <summary>
	/// Zero-based bounds of the range currently kept in PreparedData, relative to Data.
	/// ImportPropertiesChanged moves them and initFirstLastRowColumn turns them into the one-based
	/// values shown in the UI.
	/// </summary>
	private int _rowStart;
	private int _columnStart;
	private int _rowEnd;
	private int _columnEnd;
	private string _server;
	private string _userName;
	private string _password;
	private string _database;
	private string _sqlStatement;
	private bool _useWindowsAuthentication;
	private bool _useWizard;
	private bool _storeCredentials;
	private List<string> databases = new List<string>();
	private ObservableCollection<string> tables = new ObservableCollection<string>();
	private ObservableCollection<string> selectedTables = new ObservableCollection<string>();
	private ObservableCollection<GenericKeyValue> tablesAliases = new ObservableCollection<GenericKeyValue>();
	private ObservableCollection<GenericKeyValue> fieldTypes = new ObservableCollection<GenericKeyValue>();
	private ObservableCollection<string> _fieldsCollection = new ObservableCollection<string>();
	private List<string> fields = new List<string>();
	/// <summary>
	/// Field names of the last executed query. Reset restores Fields from it after merges and
	/// exclusions have renamed or dropped fields. It is assigned the same list object as Fields,
	/// not a copy.
	/// </summary>
	public List<string> bckFields = new List<string>();
	private List<string> fieldsMerged = new List<string>();
	private DatabaseProvider dbProvider;
	private ObservableCollection<string> joinConditions = new ObservableCollection<string>();
	private string joinQuery = "";
	private DataGrid dataImportGrid;
	private readonly UICommand saveCommand;
	private readonly UICommand cancelCommand;
	private int selectedTab;
	public List<string> _regularFonts;
	private ObservableCollection<string> _availableFonts;
	private PreparedData currentData;
	/// <summary>
	/// Groups of field indices that TranslateDataIntoColumns joins into one field name; each group
	/// is a list of indices into the current field list.
	/// </summary>
	private List<List<int>> columnsToMerge;
	/// <summary>
	/// Working grid of DataItem cells. Each grid operation replaces the whole array rather than
	/// editing it in place, so bindings on PreparedData get a fresh reference.
	/// </summary>
	private DataItem[,] preparedData;
	/// <summary>
	/// Field name to the list of cell values, built from PreparedData; DataInColumns (the next
	/// field) is built the same way from the raw Data.
	/// </summary>
	private Dictionary<string, List<object>> preparedDataInColumns;
	private Dictionary<string, List<object>> dataInColumns;
	private int firstRow;
	private decimal firstRowMinValue;
	private decimal firstRowMaxValue;
	private int lastRow;
	private decimal lastRowMinValue;
	private decimal lastRowMaxValue;
	/// <summary>
	/// Pending values are what the range inputs hold before the user applies them; CommitData
	/// copies them into FirstRow, LastRow, FirstColumnValue and LastColumnValue.
	/// </summary>
	private int pendingFirstRow;
	private int pendingLastRow;
	private int firstColumn;
	private string _firstColumnValue;
	private decimal firstColumnMinValue;
	private decimal firstColumnMaxValue;
	private int lastColumn;
	private decimal lastColumnMinValue;
	private string _lastColumnValue;
	private decimal lastColumnMaxValue;
	private string pendingFirstColumnValue;
	private string pendingLastColumnValue;
	private bool collate;
	private int copies;
	private decimal copiesMinValue;
	private int labels;
	private decimal labelsMinValue;
	private decimal labelsMaxValue;
	private bool importByRow;
	private bool importByColumn;
	private bool insertBefore;
	private bool insertAfter;
	private bool insertInto;
	private Visibility visibilityOfCombineColumnsBlock;
	private bool isEnabledCombineColumns;
	private bool isEnabledPrefixAndSuffix;
	private bool isEnabledExclude;
	private Format format;
	private bool finishClicked;
	private List<string> columnList;
	private Series series;
	private bool isAcrossTableEnabled;
	private List<string> tabs;
	private bool includeEmptyCells;

	// Wizard
	public virtual string FileName
	{
		get => fileName;
		set
		{
			if (string.Equals(fileName, value, StringComparison.Ordinal))
				return;
			fileName = value;
			// The Access connection string embeds FileName, so both derived strings are announced
			// along with FileName itself.
			OnPropertyChanged("AccessConnectionString");
			OnPropertyChanged("ConnectionString");
			OnPropertyChanged("FileName");
		}
	}
	public virtual string[,] Data
	{
		get => data;
		set
		{
			// The array is replaced without an equality check, so every assignment notifies, even
			// of the same reference.
			data = value;
			OnPropertyChanged("Data");
		}
	}
	public virtual int SelectedDataSource
	{
		get => selectedDataSource;
		set
		{
			if (selectedDataSource == value)
				return;
			selectedDataSource = value;
			OnPropertyChanged("SelectedDataSource");
		}
	}
	public virtual int DelimiterIndex
	{
		get => delimiterIndex;
		set
		{
			if (delimiterIndex == value)
				return;
			delimiterIndex = value;
			OnPropertyChanged("DelimiterIndex");
		}
	}
	public virtual string ColumnSeparator
	{
		get => columnSeparator;
		set
		{
			if (string.Equals(columnSeparator, value, StringComparison.Ordinal))
				return;
			columnSeparator = value;
			OnPropertyChanged("ColumnSeparator");
		}
	}
	public virtual bool OneColumnPerLineInLabel
	{
		get => oneColumnPerLineInLabel;
		set
		{
			if (oneColumnPerLineInLabel == value)
				return;
			oneColumnPerLineInLabel = value;
			OnPropertyChanged("OneColumnPerLineInLabel");
		}
	}
	/// <summary>
	/// Set to true by LoadSQLData when the query returns no rows.
	/// </summary>
	public bool HasNoData
	{
		get => hasNoData;
		private set
		{
			if (hasNoData == value)
				return;
			hasNoData = value;
			OnPropertyChanged("HasNoData");
		}
	}
	/// <summary>
	/// Columns in their data order as reported by the grid after a reorder; GetIndexes reads each
	/// column's DisplayIndex from it.
	/// </summary>
	public ObservableCollection<DataGridColumn> ColumnIndexes
	{
		get => columnIndexes;
		set
		{
			if (columnIndexes == value)
				return;
			columnIndexes = value;
			OnPropertyChanged("ColumnIndexes");
		}
	}
	public virtual bool IsDecorationEnabled
	{
		get => isDecorationEnabled;
		set {
			if (isDecorationEnabled == value)
				return;
			isDecorationEnabled = value;
			OnPropertyChanged("IsDecorationEnabled");
		}
	}

	//Databases
	public List<string> Databases
	{
		get { return databases; }
		set
		{
			if (databases == value)
				return;
			databases = value;
			OnPropertyChanged("Databases");
		}
	}
	public ObservableCollection<string> Tables
	{
		get { return tables; }
		set
		{
			if (tables == value)
				return;
			tables = value;
			OnPropertyChanged("Tables");
		}
	}
	public ObservableCollection<string> SelectedTables
	{
		get { return selectedTables; }
		set
		{
			if (selectedTables == value)
				return;
			selectedTables = value;
			OnPropertyChanged("SelectedTables");
		}
	}
	public ICommand OpenDataPreviewCommand { get; }

	public ObservableCollection<GenericKeyValue> TablesAliases { get => tablesAliases; set{
		if (tablesAliases == value) return;
		tablesAliases = value; OnPropertyChanged("TablesAliases");} }

	public ObservableCollection<GenericKeyValue> FieldTypes { get => fieldTypes; set{if (fieldTypes == value)
				return;
			fieldTypes = value;
			OnPropertyChanged("FieldTypes");} }

	public ObservableCollection<string> FieldsCollection => _fieldsCollection;

	/// <summary>
	/// Dispatcher.Invoke runs the refill on the UI thread and waits for it, so the bound collection
	/// is only changed on that thread even when the caller is a background task.
	/// </summary>
	public void UpdateFieldsCollection()
	{
		// The collection is cleared and refilled in place rather than replaced, so
		// FieldsCollection keeps the same instance for its bindings.
		Application.Current.Dispatcher.Invoke(() =>
		{
			_fieldsCollection.Clear();
			foreach(var field in Fields)
				_fieldsCollection.Add(field);
		});
	}

	public List<string> Fields
	{
		get { return fields; }
		set
		{
			if (fields == value)
				return;
			fields = value;
			OnPropertyChanged("Fields");
		}
	}
	public List<string> FieldsMerged
	{
		get { return fieldsMerged; }
		set
		{
			if (fieldsMerged == value)
				return;
			fieldsMerged = value;
			OnPropertyChanged("FieldsMerged");
		}
	}

	public string Server
	{
		get { return _server; }
		set
		{
			if (string.Equals(_server, value, StringComparison.Ordinal))
				return;
			_server = value;
			// All derived strings that use Server are announced before Server itself. The Server
			// notification is the one that OnPropertyChanged uses to start a database listing.
			OnPropertyChanged("SqlServerConnectionString");
			OnPropertyChanged("ConnectionString");
			OnPropertyChanged("OracleConnectionString");
			OnPropertyChanged("Server");
		}
	}

	public string UserName
	{
		get { return _userName; }
		set
		{
			if (string.Equals(_userName, value, StringComparison.Ordinal))
				return;
			_userName = value;
			OnPropertyChanged("SqlServerConnectionString");
			OnPropertyChanged("ConnectionString");
			OnPropertyChanged("OracleConnectionString");
			OnPropertyChanged("UserName");
		}
	}

	public string Password
	{
		get { return _password; }
		set
		{
			if (string.Equals(_password, value, StringComparison.Ordinal))
				return;
			_password = value;
			OnPropertyChanged("SqlServerConnectionString");
			OnPropertyChanged("ConnectionString");
			OnPropertyChanged("OracleConnectionString");
			OnPropertyChanged("Password");
		}
	}

	public string Database
	{
		get { return _database; }
		set
		{
			if (string.Equals(_database, value, StringComparison.Ordinal))
				return;
			_database = value;
			// The Oracle string does not use Database, so only the SQL Server and generic strings
			// are announced here.
			OnPropertyChanged("SqlServerConnectionString");
			OnPropertyChanged("ConnectionString");
			OnPropertyChanged("Database");
		}
	}

	public string SqlStatement
	{
		get { return _sqlStatement; }
		set
		{
			if (string.Equals(_sqlStatement, value, StringComparison.Ordinal))
				return;
			_sqlStatement = value;
			OnPropertyChanged("SqlStatement");
		}
	}

	public string ConnectionString
	{
		get
		{
			// The string follows DBProvider; a provider value outside the three cases gives an
			// empty string.
			switch (DBProvider)
			{
				case DatabaseProvider.SqlServer:
					return SqlServerConnectionString;
				case DatabaseProvider.Oracle:
					return OracleConnectionString;
				case DatabaseProvider.Access:
					return AccessConnectionString;
				default:
					return "";
			}
		}
	}

	public string SqlServerConnectionString
	{
		get
		{
			// With Windows authentication no user or password enters the string. Example: Server
			// "srv", Database "db" gives "Integrated Security=True;Initial Catalog=db;Data
			// Source=srv;Persist Security Info=True".
			if (UseWindowsAuthentication)
			{
				return
					$"Integrated Security=True;Initial Catalog={Database};Data Source={Server};Persist Security Info=True";
			}
			else
			{
				return
					$"Password={Password};User ID={UserName};Initial Catalog={Database};Data Source={Server};Persist Security Info=True";
			}
		}
	}

	public string OracleConnectionString
	{
		get { return $@"Data Source={Server};User Id={UserName};Password={Password}"; }
	}

	public string AccessConnectionString
	{
		// The doubled braces in the interpolated string produce literal braces around the driver
		// name; the driver and Dbq file path form the whole string.
		get { return $@"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={FileName};"; }
	}

	public bool UseWindowsAuthentication
	{
		get { return _useWindowsAuthentication; }
		set
		{
			if (_useWindowsAuthentication == value)
				return;
			_useWindowsAuthentication = value;
			OnPropertyChanged("SqlServerConnectionString");
			OnPropertyChanged("ConnectionString");
			OnPropertyChanged("UseWindowsAuthentication");
		}
	}
	public bool UseWizard
	{
		get { return _useWizard; }
		set
		{
			if (_useWizard == value)
				return;
			_useWizard = value;
			OnPropertyChanged("UseWizard");
		}
	}

	public DatabaseProvider DBProvider
	{
		get { return dbProvider; }
		set
		{
			if (dbProvider == value)
				return;
			dbProvider = value;
			// ConnectionString switches on the provider, so it is announced along with DBProvider.
			OnPropertyChanged("ConnectionString");
			OnPropertyChanged("DBProvider");
		}
	}


	// Joining Tables
	public ObservableCollection<string> JoinConditions
	{
		get => joinConditions;
		set
		{
			if (joinConditions == value)
				return;
			joinConditions = value;
			OnPropertyChanged("JoinConditions");
		}
	}
	public string JoinQuery
	{
		get { return joinQuery; }
		set {
			if (string.Equals(joinQuery, value, StringComparison.Ordinal))
				return;
			joinQuery = value;
			OnPropertyChanged("JoinQuery");
		}
	}

	/// <summary>
	/// Returns null in this class; callers pass it to the message box helpers as is.
	/// </summary>
	protected virtual IMessageBoxService MessageBoxService => null;
	public  DataGrid DataImportGrid {
		get { return dataImportGrid; }
		set
		{
			if (dataImportGrid == value)
				return;
			dataImportGrid = value;
			OnPropertyChanged("DataImportGrid");
		}
	}

	/// <summary>
	/// The ServiceProperty keys select which registered dialog service fills these two properties;
	/// PrefixAndSuffix and Copy call them.
	/// </summary>
	[ServiceProperty(Key = "PrefixSuffixDialogService")]
	protected virtual IDialogService PrefixSuffixDialogService => null;

	[ServiceProperty(Key = "CopiesDialogService")]
	protected virtual IDialogService CopiesDialogService => null;

	/// <summary>
	/// Raises both the private and the public name so bindings on the read-only SelectedTab
	/// refresh.
	/// </summary>
	private int _selectedTab
	{
		get { return selectedTab; }
		set
		{
			if (selectedTab == value)
				return;
			selectedTab = value;
			OnPropertyChanged("SelectedTab");
			OnPropertyChanged("_selectedTab");
		}
	}
	public virtual int SelectedTab => _selectedTab;

	public ObservableCollection<string> AvailableFonts
	{
		get
		{
			// The font list depends on the printer type name: the two names that IsEmbosser checks
			// get fixed short lists, and any other type gets _regularFonts. The first read builds
			// the collection and stores it in _availableFonts; later reads return that stored
			// collection.
			if (Format != null)
				switch (Format.PrinterType.Name)
				{
					case "PES 197 / PES 197E":
						return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(new List<string>{"13"}));
					case "PES 400":
						return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(new List<string> {"9", "13"}));
					default:
						return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(_regularFonts));						
				}
			return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(_regularFonts));
		}
		set
		{
			if (_availableFonts == value)
				return;
			_availableFonts = value;
			OnPropertyChanged("AvailableFonts");
		}
	}

	/// <summary>
	/// X holds the row start and Y the column start. TranslateDataIntoColumns reads Y to skip
	/// leading field names.
	/// </summary>
	public System.Drawing.Point StartPoint => new System.Drawing.Point(_rowStart, _columnStart);

	public virtual PreparedData CurrentData
	{
		get { return currentData; }
		set
		{
			if (currentData == value)
				return;
			currentData = value;
			OnPropertyChanged("CurrentData");
		}
	}

	public virtual List<List<int>> ColumnsToMerge
	{
		get { return columnsToMerge; }
		set
		{
			if (columnsToMerge == value)
				return;
			columnsToMerge = value;
			OnPropertyChanged("ColumnsToMerge");
		}
	}

	public virtual DataItem[,] PreparedData
	{
		get { return preparedData; }
		set
		{
			preparedData = value;
			OnPropertyChanged("PreparedData");
		}
	}

	public virtual Dictionary<string, List<object>> PreparedDataInColumns
	{
		get => preparedDataInColumns;
		set
		{
			if (preparedDataInColumns == value)
				return;
			preparedDataInColumns = value;
			OnPropertyChanged("PreparedDataInColumns");
		}
	}

	public Dictionary<string, List<object>> DataInColumns	{
		get => dataInColumns;
		set
		{
			if (dataInColumns == value)
				return;
			dataInColumns = value;
			OnPropertyChanged("DataInColumns");
		}
	}

    public virtual int FirstRow
	{
		get { return firstRow; }
		set
		{
			if (firstRow == value)
				return;
			firstRow = value;
			OnPropertyChanged("FirstRow");
		}
	}

	public virtual decimal FirstRowMinValue
	{
		get { return firstRowMinValue; }
		set
		{
			if (decimal.Equals(firstRowMinValue, value))
				return;
			firstRowMinValue = value;
			OnPropertyChanged("FirstRowMinValue");
		}
	}

	public virtual decimal FirstRowMaxValue
	{
		get { return firstRowMaxValue; }
		set
		{
			if (decimal.Equals(firstRowMaxValue, value))
				return;
			firstRowMaxValue = value;
			OnPropertyChanged("FirstRowMaxValue");
		}
	}

	public virtual int LastRow
	{
		get { return lastRow; }
		set
		{
			if (lastRow == value)
				return;
			lastRow = value;
			OnPropertyChanged("LastRow");
		}
	}

	public virtual decimal LastRowMinValue
	{
		get { return lastRowMinValue; }
		set
		{
			if (decimal.Equals(lastRowMinValue, value))
				return;
			lastRowMinValue = value;
			OnPropertyChanged("LastRowMinValue");
		}
	}

	public virtual decimal LastRowMaxValue
	{
		get { return lastRowMaxValue; }
		set
		{
			if (decimal.Equals(lastRowMaxValue, value))
				return;
			lastRowMaxValue = value;
			OnPropertyChanged("LastRowMaxValue");
		}
	}

	public virtual int PendingFirstRow
	{
		get => pendingFirstRow;
		set
		{
			if (pendingFirstRow == value)
				return;
			pendingFirstRow = value;
			OnPropertyChanged("PendingFirstRow");
		}
	}

	public virtual int PendingLastRow
	{
		get { return pendingLastRow; }
		set
		{
			if (pendingLastRow == value)
				return;
			pendingLastRow = value;
			OnPropertyChanged("PendingLastRow");
		}
	}

	public virtual int FirstColumn
	{
		get { return firstColumn; }
		set
		{
			if (firstColumn == value)
				return;
			firstColumn = value;
			OnPropertyChanged("FirstColumn");
		}
	}

	public virtual string FirstColumnValue
	{
		get { return _firstColumnValue; }
		set
		{
			if (string.Equals(_firstColumnValue, value, StringComparison.Ordinal))
				return;
			_firstColumnValue = value;
			OnPropertyChanged("FirstColumnValue");
			// The column number is the one-based position of the name in Fields. Example: Fields
			// [Id, Name, City] and value "Name" give 2; a name not in Fields gives 0, because
			// IndexOf returns -1.
			FirstColumn = Fields.IndexOf(value) + 1;
		}
	}

	public virtual decimal FirstColumnMinValue
	{
		get { return firstColumnMinValue; }
		set
		{
			if (decimal.Equals(firstColumnMinValue, value))
				return;
			firstColumnMinValue = value;
			OnPropertyChanged("FirstColumnMinValue");
		}
	}

	public virtual decimal FirstColumnMaxValue
	{
		get { return firstColumnMaxValue; }
		set
		{
			if (decimal.Equals(firstColumnMaxValue, value))
				return;
			firstColumnMaxValue = value;
			OnPropertyChanged("FirstColumnMaxValue");
		}
	}

	public virtual int LastColumn
	{
		get { return lastColumn; }
		set
		{
			if (lastColumn == value)
				return;
			lastColumn = value;
			OnPropertyChanged("LastColumn");
		}
	}

	public virtual string LastColumnValue
	{
		get { return _lastColumnValue; }
		set
		{
			if (string.Equals(_lastColumnValue, value, StringComparison.Ordinal))
				return;
			_lastColumnValue = value;
			OnPropertyChanged("LastColumnValue");
			// Same mapping as FirstColumnValue: "City" in [Id, Name, City] gives LastColumn 3.
			LastColumn = Fields.IndexOf(value) + 1;
		}
	}

	public virtual decimal LastColumnMinValue
	{
		get { return lastColumnMinValue; }
		set
		{
			if (decimal.Equals(lastColumnMinValue, value))
				return;
			lastColumnMinValue = value;
			OnPropertyChanged("LastColumnMinValue");
		}
	}

	public virtual decimal LastColumnMaxValue
	{
		get { return lastColumnMaxValue; }
		set
		{
			if (decimal.Equals(lastColumnMaxValue, value))
				return;
			lastColumnMaxValue = value;
			OnPropertyChanged("LastColumnMaxValue");
		}
	}

	public virtual string PendingFirstColumnValue
	{
		get => pendingFirstColumnValue;
		set
		{
			if (string.Equals(pendingFirstColumnValue, value, StringComparison.Ordinal))
				return;
			pendingFirstColumnValue = value;
			OnPropertyChanged("PendingFirstColumnValue");
		}
	}

	public virtual string PendingLastColumnValue
	{
		get { return pendingLastColumnValue; }
		set
		{
			if (string.Equals(pendingLastColumnValue, value, StringComparison.Ordinal))
				return;
			pendingLastColumnValue = value;
			OnPropertyChanged("PendingLastColumnValue");
		}
	}

	public virtual bool Collate
	{
		get => collate;
		set
		{
			if (collate == value)
				return;
			collate = value;
			OnPropertyChanged("Collate");
		}
	}

	public virtual int Copies
	{
		get => copies;
		set
		{
			if (copies == value)
				return;
			copies = value;
			OnPropertyChanged("Copies");
		}
	}

	public virtual decimal CopiesMinValue
	{
		get { return copiesMinValue; }
		set
		{
			if (decimal.Equals(copiesMinValue, value))
				return;
			copiesMinValue = value;
			OnPropertyChanged("CopiesMinValue");
		}
	}

	public virtual int Labels
	{
		get => labels;
		set
		{
			if (labels == value)
				return;
			labels = value;
			OnPropertyChanged("Labels");
		}
	}

	public virtual decimal LabelsMinValue
	{
		get { return labelsMinValue; }
		set
		{
			if (decimal.Equals(labelsMinValue, value))
				return;
			labelsMinValue = value;
			OnPropertyChanged("LabelsMinValue");
		}
	}

	public virtual decimal LabelsMaxValue
	{
		get { return labelsMaxValue; }
		set
		{
			if (decimal.Equals(labelsMaxValue, value))
				return;
			labelsMaxValue = value;
			OnPropertyChanged("LabelsMaxValue");
		}
	}

	public virtual bool ImportByRow
	{
		get => importByRow;
		set
		{
			if (importByRow == value)
				return;
			importByRow = value;
			OnPropertyChanged("ImportByRow");
		}
	}

	public virtual bool ImportByColumn
	{
		get => importByColumn;
		set
		{
			if (importByColumn == value)
				return;
			importByColumn = value;
			OnPropertyChanged("ImportByColumn");
		}
	}

	public virtual bool InsertBefore
	{
		get => insertBefore;
		set
		{
			if (insertBefore == value)
				return;
			insertBefore = value;
			OnPropertyChanged("InsertBefore");
		}
	}

	public virtual bool InsertAfter
	{
		get => insertAfter;
		set
		{
			if (insertAfter == value)
				return;
			insertAfter = value;
			OnPropertyChanged("InsertAfter");
		}
	}

	public virtual bool InsertInto
	{
		get => insertInto;
		set
		{
			if (insertInto == value)
				return;
			insertInto = value;
			OnPropertyChanged("InsertInto");
		}
	}

	public virtual Visibility VisibilityOfCombineColumnsBlock
	{
		get => visibilityOfCombineColumnsBlock;
		set
		{
			if (visibilityOfCombineColumnsBlock == value)
				return;
			visibilityOfCombineColumnsBlock = value;
			OnPropertyChanged("VisibilityOfCombineColumnsBlock");
		}
	}

	public virtual bool IsEnabledCombineColumns
	{
		get => isEnabledCombineColumns;
		set
		{
			if (isEnabledCombineColumns == value)
				return;
			isEnabledCombineColumns = value;
			OnPropertyChanged("IsEnabledCombineColumns");
		}
	}

	public virtual bool IsEnabledPrefixAndSuffix
	{
		get => isEnabledPrefixAndSuffix;
		set
		{
			if (isEnabledPrefixAndSuffix == value)
				return;
			isEnabledPrefixAndSuffix = value;
			OnPropertyChanged("IsEnabledPrefixAndSuffix");
		}
	}

	public virtual bool IsEnabledExclude
	{
		get => isEnabledExclude;
		set
		{
			if (isEnabledExclude == value)
				return;
			isEnabledExclude = value;
			OnPropertyChanged("IsEnabledExclude");
		}
	}

	public virtual Format Format
	{
		get => format;
		set
		{
			if (format == value)
				return;
			format = value;
			// The font list depends on the printer type of the format, so it is announced with
			// Format.
			OnPropertyChanged("AvailableFonts");
			OnPropertyChanged("Format");
		}
	}

	public virtual bool FinishClicked
	{
		get => finishClicked;
		set {
			if (finishClicked == value)
				return;
			finishClicked = value;
			OnPropertyChanged("FinishClicked");
		}
	}

	public virtual List<string> ColumnList
	{
		get => columnList;
		set
		{
			if (columnList == value)
				return;
			columnList = value;
			OnPropertyChanged("ColumnList");
		}
	}

	public virtual Series Series
	{
		get { return series; }
		set
		{
			if (series == value)
				return;
			series = value;
			OnPropertyChanged("Series");
		}
	}

	public virtual bool IsAcrossTableEnabled
	{
		get => isAcrossTableEnabled;
		set {
			if (isAcrossTableEnabled == value)
				return;
			isAcrossTableEnabled = value;
			OnPropertyChanged("IsAcrossTableEnabled");
		}
	}

	public virtual List<string> Tabs
	{
		get => tabs;
		set
		{
			if (tabs == value)
				return;
			tabs = value;
			OnPropertyChanged("Tabs");
		}
	}

	public virtual bool IncludeEmptyCells
	{
		get => includeEmptyCells;
		set
		{
			if (includeEmptyCells == value)
				return;
			includeEmptyCells = value;
			OnPropertyChanged("IncludeEmptyCells");
		}
	}

	/// <summary>
	/// Chains to the provider constructor first, then adds the format-specific settings. The Tabs
	/// list built there is replaced here by an identical new list.
	/// </summary>
	public DatabaseDataImportViewModel(Format format, DatabaseProvider provider) : this(provider)
	{
		Format = format;
		Format.Decoration.Font.Background = 0;
		IncludeEmptyCells = true;
		Tabs = new List<string>();
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Import);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Formatting);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Advanced);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.SqlStatement);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Tables);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Fields);
		// Decoration is turned off for the printer types that IsEmbosser lists.
		IsDecorationEnabled = !IsEmbosser(format.PrinterType.Name);
		ColumnsToMerge = new List<List<int>>();
		OpenDataPreviewCommand = new RelayCommand(OpenDataPreviewWindow);
		if (IsEmbosser(format.PrinterType.Name))
			Format.Decoration.Font.Size = format.Decoration.Font.Size;
		DBProvider = provider;
		// Set through the fields, so no change notification and no background database listing is
		// raised during construction.
		_useWindowsAuthentication = true;
		_storeCredentials = true;
        _useWizard = true;
	}

	public DatabaseDataImportViewModel(DatabaseProvider provider)
	{
		// The command does nothing; PrefixAndSuffix and Copy only compare the returned dialog
		// button with saveCommand by reference to decide whether to apply changes.
		saveCommand = new UICommand
		{
			Caption = BrilaRix.Resources.Localization.Controls.Resources.Save,
			Command = new DelegateCommand<CancelEventArgs>(x => { }, x => true),
			IsCancel = false,
			IsDefault = true
		};
		cancelCommand = new UICommand
		{
			Id = MessageBoxResult.Cancel,
			Caption = BrilaRix.Resources.Localization.Controls.Resources.Cancel,
			IsCancel = true,
			IsDefault = false
		}; 
		// Default font sizes, used by AvailableFonts for any printer type that is not one of the
		// two fixed-list types.
		_regularFonts = new List<string> { "6", "7", "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72", "144", "256" };
		ImportByRow = true;
		InsertInto = true;
		Copies = 1;
		CopiesMinValue = 1.0m;
		IsEnabledCombineColumns = false;
		VisibilityOfCombineColumnsBlock = Visibility.Hidden;
		IsEnabledExclude = false;
		IsEnabledPrefixAndSuffix = false;
		DelimiterIndex = 2;
		SelectedDataSource = 1;
		Series = new Series {TableInfo = new TableSeriesInfo()};
		IncludeEmptyCells = true;
		Tabs = new List<string>();
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Import);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Formatting);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Advanced);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.SqlStatement);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Tables);
		Tabs.Add(BrilaRix.Resources.Localization.Controls.Resources.Fields);
		ColumnsToMerge = new List<List<int>>();
		OpenDataPreviewCommand = new RelayCommand(OpenDataPreviewWindow);
		
		// Assigned through the property so ConnectionString and DBProvider are announced once the
		// provider is known.
		DBProvider = provider;
		_useWindowsAuthentication = true;
		_storeCredentials = true;
        _useWizard = true;
  }
	public string GetImportDirectory()
	{
		// The configured import folder wins; an empty or null setting falls back to the user's
		// documents folder.
		if (!string.IsNullOrEmpty(Properties.Settings.Default.ImportFormatsFolder))
			return Properties.Settings.Default.ImportFormatsFolder;
		return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
	}
	// Access
	public void OpenAccessFile(IMessageBoxService messageBoxService)
	{
		if (messageBoxService == null)
			messageBoxService = MessageBoxService;
		var openFileDialog = new OpenFileDialog();
		openFileDialog.InitialDirectory = GetImportDirectory();
		openFileDialog.Filter = "Access Database Files (*.mdb;*.accdb)|*.mdb;*.accdb";
		// ShowDialog returns a nullable bool; only an explicit true changes FileName, so a
		// cancelled dialog keeps the previous file.
		bool? result = openFileDialog.ShowDialog();
		if (result == true){
			FileName = openFileDialog.FileName;
		}
	}
	//End Access

	private static bool IsEmbosser(string printerType)
	{
		return new[] {"PES 197 / PES 197E", "PES 400"}.Contains(printerType);
	}

	private void appendDataToRow(DataRow newRow, DataRow row)
	{
		// Copies every column that is not hidden, then recurses into each parent row, so newRow
		// also receives the columns of all ancestor rows. A column name present at several levels
		// ends up with the value written last, which is the ancestor's.
		foreach (DataColumn col in row.Table.Columns)
			if (col.ColumnMapping != MappingType.Hidden)
				newRow[col.ColumnName] = row[col.ColumnName];
		foreach (DataRelation parent in row.Table.ParentRelations)
			appendDataToRow(newRow, row.GetParentRow(parent));
	}

	public Document FillWithContent(Document document)
	{
		// Replaces the document's labels; nothing from the old list is kept.
		document.Labels = GenerateLabels();
		return document;
	}

	public List<Label> GenerateLabels()
	{
		var result = GenerateLabelsData(DataImportGrid);
		var labelList = new List<Label>();
		// Each generated string becomes one label holding one paragraph with one text part. Empty
		// or null strings are dropped only when IncludeEmptyCells is false.
		foreach (var r in result)
			if (IncludeEmptyCells || !string.IsNullOrEmpty(r))
			{
				var textPart = new TextPart {Text = r};
				var paragraph = new Paragraph {Content = new List<ContentItem>()};
				paragraph.Content.Add(textPart);
				labelList.Add(new Label
				{
					InlineContent = new List<ContentItem> {paragraph}
				});
			}

		return labelList;
	}

    
    public void LoadSQLData()
    {
            // Exceptions from the query, already wrapped with a readable message, propagate out of
            // this method unchanged.
            var data = LoadSQLDataRaw();

            if (data.Any())
            {
                int rowCount = data.Count;
                // The column count is taken from the first row, so every row is expected to have
                // that many values.
                int colCount = data[0].Length;
                string[,] stringData = new string[rowCount, colCount];  

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    // Convert the data to string; null values stay null
                    stringData[i, j] = data[i][j]?.ToString();
                }
            }
            Data = stringData;
            // Reset rebuilds PreparedData from the new Data and restores Fields from bckFields. It
            // must run before CurrentData and TranslateDataIntoColumns use PreparedData.
            Reset();
            CurrentData = new PreparedData { Rows = PreparedData, StartPoint = StartPoint };
            TranslateDataIntoColumns(new List<int>());            
            // Runs last because it reads Fields as already restored and Data as already set.
            LoadDataInformation();
            }
            else {
                // Zero-size arrays rather than null let the later steps read GetLength(0) and
                // GetLength(1) as 0. Note that LoadSQLDataRaw has already set Data to null for an
                // empty result.
                Data = new string[0,0];
                PreparedData = new DataItem[0,0];
                CurrentData = new PreparedData { Rows = PreparedData, StartPoint = StartPoint };
                TranslateDataIntoColumns(new List<int>());
                LoadDataInformation();
                HasNoData = true;
            }            
    }


    private IList<object[]> LoadSQLDataRaw()
    {
        IList<object[]> result = new List<object[]>();
        // In wizard mode a non-blank generated join query replaces whatever SQL was typed; outside
        // the wizard the typed statement runs as is.
        if(UseWizard)
            if(!String.IsNullOrWhiteSpace(JoinQuery))
                SqlStatement = JoinQuery;
        try{        
            switch (DBProvider)
            {
                case DatabaseProvider.SqlServer:
                    var sqlServerIntegration = new SqlServerIntegration(SqlServerConnectionString);
                    result = sqlServerIntegration.ExecuteSqlServerQuery<object[]>(SqlStatement);
                    // Each integration exposes the column names of the last query; they become
                    // Fields, which drives the field types and the column mapping.
                    Fields = sqlServerIntegration.Fields;
                    break;
                case DatabaseProvider.Oracle:
                    var oracleIntegration = new OracleIntegration(OracleConnectionString);
                    result = oracleIntegration.ExecuteOracleQuery(SqlStatement);
                    Fields = oracleIntegration.Fields;
                    break;
                case DatabaseProvider.Access:
                    var accessIntegration = new AccessIntegration(AccessConnectionString, FileName);
                    result = accessIntegration.ExecuteAccessQuery<object[]>(SqlStatement, MessageBoxService);
                    Fields = accessIntegration.Fields;
                    break;
            }
        } catch (Exception ex)
        {
            string friendlyMessage = GetFriendlyDatabaseError(ex);
            // The provider error stays available as the inner exception while the outer message is
            // the localized text.
            throw new Exception(friendlyMessage, ex);
        }
        // Snapshot of the query's field names for Reset. A provider outside the switch leaves
        // result empty and Fields unchanged.
        bckFields = Fields;
        if(!result.Any())
            this.Data = null;
        return result;
    }

	private string GetFriendlyDatabaseError(Exception ex)
	{
		// Matches phrases in the lowercased innermost message, in a fixed order where the first
		// hit wins. Example: "Login failed for user 'x'" gives the authentication message; "The
		// server was not found" gives the server message only because it contains both "server"
		// and "not found". Anything else falls through to the generic message with the raw text
		// inserted.
		Exception rootEx = ex.GetBaseException();
		string message = rootEx.Message.ToLower();
		if (message.Contains("login failed") || message.Contains("authentication"))
			return BrilaRix.Resources.Localization.Messages.Resources.DatabaseAuthenticationFailed;
		if (message.Contains("server") && message.Contains("not found"))
			return BrilaRix.Resources.Localization.Messages.Resources.DatabaseServerNotFound;
		if (message.Contains("timeout"))
			return BrilaRix.Resources.Localization.Messages.Resources.DatabaseTimeout;
		if (message.Contains("invalid object") || message.Contains("does not exist"))
			return BrilaRix.Resources.Localization.Messages.Resources.DatabaseObjectNotFound;
		if (message.Contains("network"))
			return BrilaRix.Resources.Localization.Messages.Resources.DatabaseNetworkError;
		return string.Format(BrilaRix.Resources.Localization.Messages.Resources.DatabaseUnexpectedError, rootEx.Message);
	}

    public void LoadDataInformation()
    {
        // Table aliases come from the selected tables in wizard mode, or from parsing the FROM
        // clause of the typed statement otherwise.
        if(UseWizard)
            TablesAliases = ConvertSelectedTables();
        else
            TablesAliases = ExtractTablesAndAliases(this.SqlStatement);
        FieldTypes = LoadFields();
        // CreateColumnMapping throws if the number of field types differs from the number of Data
        // columns.
        Dictionary<string,List<object>> columnsMapping = CreateColumnMapping(FieldTypes,Data);
        DataInColumns = columnsMapping;
    }    


    /// <summary>
    /// Rebuilds Fields, FieldsMerged and PreparedDataInColumns from PreparedData. Each call replaces
    /// ColumnsToMerge with the single group columnsToMerge. An empty list matches no index and has
    /// no effect.
    /// </summary>
    public void TranslateDataIntoColumns(List<int> columnsToMerge)
    {
        // Calculating the dimensions of the preparedDataInColumns container.
        var startIndexRow = CurrentData.StartPoint.Y;

        // Calculating the height of the preparedDataInColumns container.
        int heightPreparedDataInColumns = PreparedData.GetLength(0);

        // Calculating the width of the preparedDataInColumns container.
        int widthPreparedDataInColumns = PreparedData.GetLength(1);
        // Any earlier merge groups are discarded. Callers that merge pass their group here, and
        // every other caller passes an empty list.
        ColumnsToMerge = new List<List<int>> { columnsToMerge };

        // Field types are built from the current Fields, so the merge indices below refer to
        // positions in the field list as it was before this call.
        this.FieldTypes = LoadFields();
        var selectedItems = new  ObservableCollection<GenericKeyValue>(this.FieldTypes);


        //Instantiate a string[] of size height to hold the data translated to columns for PreparedDataInColumns
        var data = new string[heightPreparedDataInColumns, widthPreparedDataInColumns];        


        // When an earlier mapping exists with between one and width entries, the output width
        // narrows to that mapping's size. Reset clears the mapping first, so after a reset the
        // full PreparedData width is used.
        if(PreparedDataInColumns?.Count > 0 && !PreparedDataInColumns.IsEmpty() && PreparedDataInColumns.Count <= widthPreparedDataInColumns){
            data = new string[heightPreparedDataInColumns, PreparedDataInColumns.Count];
            widthPreparedDataInColumns = PreparedDataInColumns.Count;
        }


        var itemList = new List<string>();
        var appliedIndices = new HashSet<int>();
        //Iterating Fields, iterating a set(selectedItems), an item(set) corresponds to a DataItem in preparedData
        for (var j = 0; j < selectedItems.Count; j++)
        {
            // Indices already used by a merge group are skipped. Example: fields [A, B, C, D],
            // group [1, 2] and separator "-" give [A, "B-C", D]: index 1 emits the joined name,
            // index 2 is skipped, index 3 emits D.
            if (appliedIndices.Contains(j)) continue;
            var set = ColumnsToMerge.FirstOrDefault(merge => merge.Contains(j));
            if (set != null)
            {
                // string.Join treats a null separator as empty, so an unset ColumnSeparator joins
                // names with nothing between them.
                var str = string.Join(ColumnSeparator, set.Select(index => selectedItems[index].Key));
                itemList.Add(str);
                appliedIndices.UnionWith(set);

            }
            else
            {
                itemList.Add(selectedItems[j].Key);
            }
        }
        // From here on Fields holds the merged names, and the next call derives its field types
        // from them.
        Fields = itemList;
        
        //Iterating PreparedData
        for (var i = 0; i < heightPreparedDataInColumns; i++)
        {
            if(PreparedDataInColumns?.Count > 0 && !PreparedDataInColumns.IsEmpty() && PreparedDataInColumns.Count <= widthPreparedDataInColumns){
            for(var jj = 0; jj < PreparedDataInColumns.Count;jj++){
              // Only the Value of each cell is copied; prefix, suffix and copies stay on the
              // DataItem and do not enter the column mapping.
              data[i, jj] = this.PreparedData[i,jj].Value;
			}

            } else {
            for(var jj = 0; jj < widthPreparedDataInColumns;jj++){
                data[i, jj] = this.PreparedData[i,jj].Value; 
            }                  
            }
        }
        
		selectedItems = new ObservableCollection<GenericKeyValue>(itemList.Select(name => new GenericKeyValue { Key = name, Value = null }));

        // Skips as many names as the column start (StartPoint.Y) and takes one name per output
        // column. CreateColumnMapping throws if the count still differs from the data width.
        PreparedDataInColumns = CreateColumnMapping(new ObservableCollection<GenericKeyValue>(selectedItems.Skip(startIndexRow).Take(widthPreparedDataInColumns)),data);
        // FieldsMerged lists the keys actually created, so two fields with the same name collapse
        // into one key.
        FieldsMerged = PreparedDataInColumns.Keys.Select(key => key.ToString()).ToList();
        
    }

    private ObservableCollection<GenericKeyValue> LoadFields()
    {
        var FieldTypes = new ObservableCollection<GenericKeyValue>();

        short idx = 0;
        foreach (var field in Fields)
        {
            var type = string.Empty;
            // Within the loop the value is read from each row in turn while the first row's cell
            // in this column is non-empty, so the inferred type comes from the last row. If the
            // first row's cell is empty, the type stays empty and InferDataType reports "Text".
            var height = Data.GetLength(0);
            for(var i = 0; i < height; i++){
                if(!String.IsNullOrEmpty(Data[0, idx])){
                    type = Data[i, idx];
                }
            }                
            // Infer types and populate
            FieldTypes.Add(new GenericKeyValue { Key = field, Value = InferDataType(type) });
            // idx tracks the Data column that matches the current field, so Fields are expected to
            // follow the Data column order.
            idx++;
        }
        return FieldTypes;
    }  

    public Dictionary<string, List<object>> CreateColumnMapping(ObservableCollection<GenericKeyValue> columnNames, string[,] matrix)
    {
        var result = new Dictionary<string, List<object>>();

        // The names must match the matrix width exactly, otherwise an ArgumentException is thrown.
        if (columnNames.Count != matrix.GetLength(1))
        {
            throw new ArgumentException("The number of column names must match the number of columns in the matrix.");
        }

        for (int i = 0; i < columnNames.Count; i++)
        {
            string columnName = columnNames[i].Key;
            // Repeated names overwrite the earlier entry. Example: names [A, B] and matrix [[1,
            // 2], [3, 4]] give A -> [1, 3] and B -> [2, 4].
            result[columnName] = new List<object>();

            for (int j = 0; j < matrix.GetLength(0); j++)
            {
                result[columnName].Add(matrix[j, i]);
            }
        }

        return result;
    }

    private static void ProcessTableEntry(string tableEntry, ObservableCollection<GenericKeyValue> tableAliases)
    {
        // The lazy table part stops before an optional "AS alias" at the end. Example: "dbo.Orders
        // AS o" gives Key "dbo.Orders" and Value "o"; "Orders" gives Value null. An entry with
        // other characters, such as brackets or quotes, does not match and is skipped.
        var pattern = @"^([\w\s\.]+?)(?:\s+AS\s+(\w+))?$";
        var regex = new Regex(pattern, RegexOptions.IgnoreCase);
        var match = regex.Match(tableEntry.Trim());

        if (match.Success)
        {
            var tableName = match.Groups[1].Value.Trim();
            var alias = match.Groups[2].Success ? match.Groups[2].Value.Trim() : null;

            tableAliases.Add(new GenericKeyValue { Key = tableName, Value = alias  });
        }
    }

    public static ObservableCollection<GenericKeyValue> ExtractTablesAndAliases(string sqlQuery)
    {
        var tableAliases = new ObservableCollection<GenericKeyValue>();

        // Adjusted to handle cases like "FROM A AS B, C AS D"
        var fromPattern = @"\bFROM\s+([\w\s\.]+(?:\s+AS\s+\w+)?)(?:\s*,\s*([\w\s\.]+(?:\s+AS\s+\w+)?))*";
        var fromRegex = new Regex(fromPattern, RegexOptions.IgnoreCase);
        var fromMatch = fromRegex.Match(sqlQuery);

        if (fromMatch.Success)
        {
            var firstEntry = fromMatch.Groups[1].Value;
            var otherEntries = fromMatch.Groups[2].Captures;

            ProcessTableEntry(firstEntry, tableAliases);

            foreach (var entry in otherEntries)
            {
                ProcessTableEntry(((Capture)entry).Value, tableAliases);
            }
        }

        return tableAliases;
    }

    public ObservableCollection<GenericKeyValue> ConvertSelectedTables(){
        var tableAliases = new ObservableCollection<GenericKeyValue>();
        foreach (string table in this.SelectedTables)
        {
			// Wizard tables carry an empty alias, unlike parsed entries without AS, which carry
			// null.
			tableAliases.Add(new GenericKeyValue { Key = table, Value = string.Empty});
        }
        return tableAliases;
    }

    public void ResetMetadata(){
        SqlStatement = string.Empty;
        JoinQuery = string.Empty;
        // The collections are cleared in place, so bound views keep their instances.
        Fields.Clear();
        Tables.Clear();
        SelectedTables.Clear();
    }

    public static string InferDataType(string input)
    {
        // Check if the string is empty or null
        if (string.IsNullOrEmpty(input))
        {
            return "Text";
        }
        // Try to parse as DateTime
        if (DateTime.TryParse(input, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTimeValue))
        {
            return "Date and Time";
        }
        // Try to parse as int
        if (int.TryParse(input, out int intValue))
        {
            return "Integer";
        }
        // Try to parse as decimal
        if (decimal.TryParse(input, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal decimalValue))
        {
            return "Decimal";
        }
        // Try to parse as boolean
        if (bool.TryParse(input, out bool boolValue))
        {
            return "Boolean";
        }

        return "Text";
    }

    public void TestConnection()
    {
        // Nothing happens unless ConnectionInformationReady holds. The listing goes through
        // SqlServerIntegration on a thread-pool task so the UI stays responsive.
        if (ConnectionInformationReady())
            Task.Run(() =>{
                    var sqlServerIntegration = new SqlServerIntegration(SqlServerConnectionString);
                    Databases = sqlServerIntegration.ListSqlServerDatabases();
                    // Success means at least one database was listed. The message boxes are posted
                    // back to the UI thread through the dispatcher because the task runs off that
                    // thread.
                    if (Databases?.Count > 0)
						Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
						new Action(() => MessageBoxServicePlatformExtensions.Show(MessageBoxService, 
                        BrilaRix.Resources.Localization.Messages.Resources.ConnectionSuccessful, 
                        BrilaRix.Resources.Localization.Controls.Resources.OK, MessageBoxButton.OK, MessageBoxImage.Information)));
                    else
						Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
							new Action(() => MessageBoxServicePlatformExtensions.Show(MessageBoxService, 
                        BrilaRix.Resources.Localization.Messages.Resources.ConnectionUnSuccessful,
							BrilaRix.Resources.Localization.Controls.Resources.DataImportError, MessageBoxButton.OK, MessageBoxImage.Error)));
            });
    }

    private bool ConnectionInformationReady()
    {
        // && binds tighter than ||: a server with Windows authentication is enough; otherwise
        // server, user name and password must all be non-empty.
        return !string.IsNullOrEmpty(Server) && UseWindowsAuthentication ||
               !string.IsNullOrEmpty(Server) && !string.IsNullOrEmpty(UserName) &&
               !string.IsNullOrEmpty(Password);
    }
    public void LoadTables()
    {
        var tables = new List<string>();
        // SQL Server and Access table lists come from OleDBIntegration, Oracle from
        // OracleIntegration. The list then goes to the private overload, which filters it and
        // fills Tables.
        switch (DBProvider)
        {
            case DatabaseProvider.SqlServer:
                tables = OleDBIntegration.LoadTablesSqlServer(this.SqlServerConnectionString);
                LoadTables(tables);
                break;
            case DatabaseProvider.Access:
                tables = OleDBIntegration.LoadTablesAccess(this.FileName);
                LoadTables(tables);
                break;
            case DatabaseProvider.Oracle:
                var oracleIntegration = new OracleIntegration(OracleConnectionString);
                tables = oracleIntegration.LoadOracleTables();
                break;
        }        
        LoadTables(tables);
    }


    private void LoadTables(List<string> tables)
    {
        try
        {
            var selectClauseAdded = false;
            // A query is only seeded when none exists, so a statement the user already typed is
            // kept and only the table list refreshes.
            if (string.IsNullOrEmpty(SqlStatement))
            {
                selectClauseAdded = true;
                SqlStatement = "SELECT * FROM ";
            }

            Tables.Clear();
            foreach (var table in tables)
            {
                if (IgnoreTable(table))
                    continue;
                Tables?.Add(table);
                if (selectClauseAdded)
                    SqlStatement += table + ", ";
            }

            // Removes the trailing ", " after the last table. Example: tables A and B give "SELECT
            // * FROM A, B". If no table passes the filter, the statement stays "SELECT * FROM ".
            if (selectClauseAdded && Tables.Any())
                SqlStatement = SqlStatement.Substring(0, SqlStatement.Length - 2);
        }
        catch
        {
            // Any failure while listing replaces the table list with one placeholder entry.
            Tables?.Clear();
            Tables?.Add("NO TABLES LOADED");
        }
    }

	private bool IgnoreTable(string tableName)
	{
		// Filters system objects by name prefix or DBUtil.SystemTables, and also tables already in
		// SelectedTables, so the available list and the selected list do not overlap. StartsWith
		// here is case-sensitive.
		return tableName.StartsWith("MSYS") ||
			tableName.StartsWith("MDSYS.") ||
			tableName.StartsWith("XDB.") ||
			tableName.StartsWith("CTXSYS.") ||
			tableName.StartsWith("SYSTEM.") ||
            DBUtil.SystemTables.Contains(tableName) ||
			SelectedTables.Contains(tableName);
	}

	private IList<KeyColumnInfo> FetchKeyColumns()
	{
		switch (DBProvider)
		{
			case DatabaseProvider.SqlServer:
				var sqlServerIntegration = new SqlServerIntegration(SqlServerConnectionString);
				var keySqlServerData = sqlServerIntegration.FetchSqlServerKeyColumns();
				return keySqlServerData;
			case DatabaseProvider.Oracle:
				var oracleIntegration = new OracleIntegration(OracleConnectionString);
				var keyOracleData = oracleIntegration.FetchOracleKeyColumns();
				return keyOracleData;
			case DatabaseProvider.Access:
				var accessIntegration = new AccessIntegration(AccessConnectionString, FileName);
				// Only the Access integration is given the selected tables to limit the key
				// lookup; the other providers return all key pairs they find.
				var keyAccessData = accessIntegration.FetchAccessKeyColumns(SelectedTables, MessageBoxService);
				return keyAccessData;
			default:
				// Providers outside the three cases throw instead of returning an empty list.
				throw new NotSupportedException("Unsupported database provider.");
		}
	}

	public void FetchJoinConditions()
	{
		var keyData = FetchKeyColumns();
		// Each key pair becomes one text condition, e.g. "Orders.CustomerId = Customers.Id".
		// Existing entries are kept and each call appends.
		foreach (var item in keyData)
			JoinConditions.Add(item.TableName1 + "." + item.ColumnName1 + " = " + item.TableName2 + "." +
			                   item.ColumnName2);
	}

	private void CommitData()
	{
        // Putting pendings into displayed variables
		FirstColumnValue = PendingFirstColumnValue;
		LastColumnValue = PendingLastColumnValue;
        FirstRow = PendingFirstRow;
        LastRow = PendingLastRow;
	}

	public string BuildJoinQuery()
	{
		// A non-empty JoinQuery is returned as is; ResetMetadata empties it so the next call
		// rebuilds it.
		if (JoinQuery != "")
			return JoinQuery;

        // Table 0 chooses no table
        if (SelectedTables.Count < 1)
        {
			JoinQuery = "SELECT * FROM ";
			return JoinQuery;
		}

        var keyColumns = FetchKeyColumns();

        // Initialize adjacency list for topological sorting
        var inDegree = new Dictionary<string, List<string>>();
        var outDegree = new Dictionary<string, int>();

        // Initialize inDegree and outDegree for each selected table
        foreach (var table in SelectedTables)
        {
            inDegree[table] = new List<string>();
            outDegree[table] = 0;
        }

        // Populate inDegree and outDegree based on FK-PK relationships
        foreach (var keyColumn in keyColumns)
        {
            if (SelectedTables.Contains(keyColumn.TableName1, StringComparer.OrdinalIgnoreCase) && SelectedTables.Contains(keyColumn.TableName2, StringComparer.OrdinalIgnoreCase))
            {
				var referencing = SelectedTables.FirstOrDefault(t => string.Equals(t, keyColumn.TableName1, StringComparison.OrdinalIgnoreCase));
            	var referenced = SelectedTables.FirstOrDefault(t => string.Equals(t, keyColumn.TableName2, StringComparison.OrdinalIgnoreCase));

                // A table that references itself adds no edge.
                if (referencing != referenced)
                {
                    inDegree[referenced].Add(referencing);
                    outDegree[referencing]++;
                }
            }
        }

        // Perform topological sort (Kahn's Algorithm)
        var sortedTables = new List<string>();
        var queue = new LinkedList<string>();

        // Enqueue tables with no incoming edges
        foreach (var table in SelectedTables)
        {
            // Tables that reference no other selected table start the order.
            if (outDegree[table] == 0)
                queue.AddLast(table);
        }

        while (queue.Count > 0)
        {
            var current = queue.First();
            queue.RemoveFirst();

            if (!sortedTables.Contains(current))
                sortedTables.Add(current);

            foreach (var dependent in inDegree[current])
            {
                outDegree[dependent]--;
                // A dependent is queued at the front whenever its count is still non-negative
                // after the decrement, and sortedTables.Contains keeps each table only once.
                // Example: Orders references Customers and OrderLines references Orders; the order
                // becomes Customers, Orders, OrderLines.
                if (outDegree[dependent] >= 0 && !queue.Contains(dependent))
                    queue.AddFirst(dependent);
            }
        }

        // Tables left in a reference cycle are appended in selection order.
        foreach (var table in SelectedTables)
            if (!sortedTables.Contains(table))
                sortedTables.Add(table);

        // Build join conditions in sorted order
        var joinConditions = new List<string>();
        // Only neighbours in the sorted order are joined, so a relationship between two tables
        // that are not adjacent gives no ON clause.
        for (int i = 0; i < sortedTables.Count - 1; i++)
        {
            var currentTable = sortedTables[i];
            var nextTable = sortedTables[i + 1];
            
            // Extract table name and schema from the input strings
            var (schema1, table1) = ExtractSchemaAndTableName(currentTable);
            var (schema2, table2) = ExtractSchemaAndTableName(nextTable);
            
            // Check if we're dealing with tables in the same schema
            if (schema1 == schema2)
            {
                // Matches the key pair in either direction by bare table name. Each column name is
                // applied to the table it belongs to.
                var matchingColumn = keyColumns.FirstOrDefault(k => 
                    (ExtractSchemaAndTableName(k.TableName1).Item2 == table1 && ExtractSchemaAndTableName(k.TableName2).Item2 == table2) ||
                    (ExtractSchemaAndTableName(k.TableName1).Item2 == table2 && ExtractSchemaAndTableName(k.TableName2).Item2 == table1));
                
                if (matchingColumn != null)
                {
                    // forward tells which side of the key belongs to the current table. Example:
                    // Customers then Orders with key (Orders.CustomerId -> Customers.Id) is not
                    // forward and gives "Customers.Id = Orders.CustomerId".
                    var forward = ExtractSchemaAndTableName(matchingColumn.TableName1).Item2 == table1;
                    joinConditions.Add($"{sortedTables[i]}.{(forward ? matchingColumn.ColumnName1 : matchingColumn.ColumnName2)} = {sortedTables[i + 1]}.{(forward ? matchingColumn.ColumnName2 : matchingColumn.ColumnName1)}");
                }
                else
                {
                    // An empty condition makes the join below omit its ON clause.
                    joinConditions.Add("");
                }
            }
            else
            {
                // If the schemas are different, add an empty string instead of a join condition
                joinConditions.Add("");
            }
        }

        // Combine SQL query parts
        var sqlQueryBuilder = new StringBuilder("SELECT * FROM ");
        // Every selected table is in sortedTables, so this index is in range.
        sqlQueryBuilder.Append(sortedTables[0]);

        for (int i = 1; i < sortedTables.Count; i++)
        {
            sqlQueryBuilder.Append(" INNER JOIN ");
            sqlQueryBuilder.Append(sortedTables[i]);
            // Example result: "SELECT * FROM Customers INNER JOIN Orders ON Customers.Id =
            // Orders.CustomerId".
            if(joinConditions[i - 1] != "")
            {
                sqlQueryBuilder.Append(" ON ");
                sqlQueryBuilder.Append(joinConditions[i - 1]);
            }
        }

        JoinQuery = sqlQueryBuilder.ToString();
        return JoinQuery;
    }

    private void OpenDataPreviewWindow()
    {
        // The preview always runs the generated join query; the rows themselves are not kept, but
        // Fields and bckFields are updated as a side effect of LoadSQLDataRaw.
        SqlStatement = JoinQuery;
		var data = LoadSQLDataRaw();
		if (data.Any())
		{
        	var dataPreviewWindow = new DataPreviewWindow();
			// The preview window binds to this same view model.
			dataPreviewWindow.DataContext = this;
			dataPreviewWindow.Show();
		}
		else
		{
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
					new Action(() => MessageBoxServicePlatformExtensions.Show(MessageBoxService, 
                        BrilaRix.Resources.Localization.Messages.Resources.NoData,
						BrilaRix.Resources.Localization.Controls.Resources.DataImportError, MessageBoxButton.OK, MessageBoxImage.Error)));
		}
    }

	public void OpenCombineColumnsSettings()
	{
		// Shows the combine block but keeps its button off until ImportGridSelectionChanged
		// validates a selection.
		VisibilityOfCombineColumnsBlock = Visibility.Visible;
        IsEnabledCombineColumns = false;
	}

	public void CombineColumns(IList<DataGridCellInfo> SelectedCells)
	{
		// Selected display positions, sorted and then mapped to data indices. columns[0] is the
		// data index of the leftmost displayed selected column.
		var columns = getSelectedColumns(SelectedCells);
		columns.Sort();

        // Retrieving current dataGrid indexes
        var dataGridColumnIndexes = GetIndexes();

		for (var i = 0; i < columns.Count; i++)
		{
			columns[i] = dataGridColumnIndexes.IndexOf(c => c == columns[i]);
		}
		// Merging n columns removes n - 1 of them from each row.
		var newRows = new DataItem[PreparedData.GetLength(0), PreparedData.GetLength(1) - (columns.Count - 1)];
		for (var i = 0; i < PreparedData.GetLength(0); i++)
		{
			// rj is the j position of the current cell
			// rj is the j position in the matrix we ignore the columns that would have been combined
			var rj = 0;
			for (var j = 0; j < PreparedData.GetLength(1); j++)
			{
                // cj is the dataGrid actual index of the column
                var cj = dataGridColumnIndexes.IndexOf(c => c == j);
				if (!columns.Contains(cj)) {
					newRows[i, rj] = PreparedData[i, cj];
					rj++;
				}
				else if (cj == columns[0])
				{
					var sbv = new StringBuilder();
					var sbp = new StringBuilder();
					var sbs = new StringBuilder();
					for (var k = 0; k < columns.Count; k++)
					{
						// Each part contributes its prefix, value and suffix, with the separator
						// and an optional line break between parts. Example: "A" and "B" with
						// prefix "#" on B and separator "-" give "A-#B".
						sbv.Append(PreparedData[i, columns[k]].Prefix);
						sbv.Append(PreparedData[i, columns[k]].Value);
						sbv.Append(PreparedData[i, columns[k]].Suffix);
						if (k < columns.Count - 1)
						{
							if (!string.IsNullOrEmpty(ColumnSeparator))
								sbv.Append(ColumnSeparator);
							if (OneColumnPerLineInLabel)
								sbv.Append(Environment.NewLine);
						}
					}
					// sbp and sbs stay empty, so the merged cell has no prefix or suffix of its
					// own (they are already inside the value) and its copies reset to "1".
					newRows[i, rj] = new DataItem(sbv.ToString(), PreparedData[i, cj].DelimiterIndex,
						sbp.ToString(), sbs.ToString(), PreparedData[i, cj].OtherDelimiter, "1");
					rj++;
				}
            }
		}
		// One column is removed for each merged column after the first. checkRowsColumns then
		// reclamps _columnEnd against FieldsMerged.
		_columnEnd -= columns.Count - 1;
		PreparedData = newRows;
		CurrentData = new PreparedData {Rows = PreparedData, StartPoint = StartPoint};
		OneColumnPerLineInLabel = false;
		// A null separator becomes empty so later joins and checks see a string.
		if (ColumnSeparator == null)
			ColumnSeparator = string.Empty;
		// The data indices of the merged columns become the merge group that renames the fields.
		TranslateDataIntoColumns(columns);
		checkRowsColumns();
	}

    // Display index of each column, ordered by data index
    private int[] GetIndexes(){
        // With a reported reorder, entry k is the display position of data column k; without one,
        // the identity order over the current width is used.
        if(ColumnIndexes != null)
            return ColumnIndexes.Select(c=>c.DisplayIndex).ToArray();
        if(CurrentData == null || CurrentData.Rows == null)
            return null;
        var indexes = new int[CurrentData.Rows.GetLength(1)];
        for (var i = 0; i < indexes.Length; i++)
        {
            indexes[i] = i;
        }
        return indexes;
    }

	public void PrefixAndSuffix(IList<DataGridCellInfo> SelectedCells)
	{
		var columns = getSelectedColumns(SelectedCells);
		if (columns.Count > 0)
		{
            var viewModel = ViewModelSource.Create(()=> new PrefixSuffixViewModel());
			// Edits go into a clone that replaces PreparedData only on Save, so Cancel leaves the
			// grid as it was.
			var rows = (DataItem[,]) PreparedData.Clone();
			// The row position is taken from the DataTable behind the grid's row view.
			var row = ((DataRowView) SelectedCells[0].Item).Row;
			// The column's display index is mapped back to the data column index.
			var dataGridColumnIndexes = GetIndexes();
			var dataIndex = dataGridColumnIndexes.IndexOf(c => c == SelectedCells[0].Column.DisplayIndex);
			// The row position comes from the DataTable of the view.
			var index = row.Table.Rows.IndexOf(row);
			var data = rows[index, dataIndex];
			// The dialog starts from the first selected cell's values, with copies reset to "1".
			viewModel.Item = new DataItem(data.Value, data.DelimiterIndex, data.Prefix, data.Suffix, data.OtherDelimiter, "1");
			var buttons = new List<UICommand> {saveCommand, cancelCommand};
            var title = BrilaRix.Resources.Localization.Controls.Resources.PrefixAndSuffix;
			if (PrefixSuffixDialogService.ShowDialog(buttons, title, viewModel) == saveCommand)
			{
				foreach (var cell in SelectedCells)
				{
					var r = ((DataRowView) cell.Item).Row;
					var i = r.Table.Rows.IndexOf(r);
					var j = dataGridColumnIndexes.IndexOf(c => c == cell.Column.DisplayIndex);
					// On Save the same delimiter, prefix and suffix apply to every selected cell.
					rows[i, j].DelimiterIndex = viewModel.Item.DelimiterIndex;
					rows[i, j].Suffix = viewModel.Item.Suffix;
					rows[i, j].Prefix = viewModel.Item.Prefix;
					rows[i, j].OtherDelimiter = viewModel.Item.OtherDelimiter;
				}
				PreparedData = rows;
				CurrentData = new PreparedData {Rows = PreparedData, StartPoint = StartPoint};
				TranslateDataIntoColumns(new List<int>());
			}
		}
	}

	public void Copy(IList<DataGridCellInfo> SelectedCells)
	{
		var columns = getSelectedColumns(SelectedCells);
		if (columns.Any())
		{
			var viewModel = ViewModelSource.Create(()=> new CopyViewModel());
			var rows = (DataItem[,]) PreparedData.Clone();
			var row = ((DataRowView) SelectedCells[0].Item).Row;
			// Here the display index is used directly as the data column.
			var dataIndex = SelectedCells[0].Column.DisplayIndex;
			var index = row.Table.Rows.IndexOf(row);
			var data = rows[index, dataIndex];
			// The dialog starts from the first selected cell, including its current copies value.
			viewModel.Item = new DataItem(data.Value, data.DelimiterIndex, data.Prefix, data.Suffix, data.OtherDelimiter, data.Copies);
			var buttons = new List<UICommand> {saveCommand, cancelCommand};
            var title = BrilaRix.Resources.Localization.Controls.Resources.Copies;
			if (CopiesDialogService.ShowDialog(buttons, title, viewModel) == saveCommand)
			{
				foreach (var cell in SelectedCells)
				{
					var r = ((DataRowView) cell.Item).Row;
					var i = r.Table.Rows.IndexOf(r);
					// Only Copies changes. GenerateLabelsData parses it later, and text that is
					// not a number counts as one copy.
					rows[i, cell.Column.DisplayIndex].Copies = viewModel.Item.Copies;
				}
				PreparedData = rows;
				CurrentData = new PreparedData {Rows = PreparedData, StartPoint = StartPoint};
				TranslateDataIntoColumns(new List<int>());
			}
		}
	}

	private List<int> getSelectedColumns(IList<DataGridCellInfo> SelectedCells)
	{
		var columns = new List<int>();
		// Distinct display indices in the order the cells were selected.
		foreach (var cell in SelectedCells)
			if (!columns.Contains(cell.Column.DisplayIndex))
				columns.Add(cell.Column.DisplayIndex);
		return columns;
	}

	public void Exclude(IList<DataGridCellInfo> SelectedCells)
	{
		var columns = getSelectedColumns(SelectedCells);
		// Display indices are converted to data indices through the current column order.
		var dataGridColumnIndexes = GetIndexes();
		for (var i = 0; i < columns.Count; i++)
			columns[i] = dataGridColumnIndexes.IndexOf(c => c == columns[i]);
		// The new width drops one column per selected column. With an empty selection the grid is
		// copied at its full width.
		var newRows = new DataItem[PreparedData.GetLength(0), PreparedData.GetLength(1) - columns.Count];
		for (var i = 0; i < PreparedData.GetLength(0); i++)
			for (int j = 0, rj = 0; j < PreparedData.GetLength(1); j++)
				if (!columns.Contains(j))
				{
					newRows[i, rj] = PreparedData[i, j];
					rj++; 
				}
		PreparedData = newRows;
		CurrentData = new PreparedData {Rows = PreparedData, StartPoint = StartPoint};
		TranslateDataIntoColumns(new List<int>());
		checkRowsColumns();
	}

    public void Reset()
    {
        // Restores the full range and clears every merge, so TranslateDataIntoColumns below uses
        // the full width again.
        _rowStart = 0;
        _columnStart = 0;
        ColumnsToMerge = new List<List<int>>();
        FieldsMerged = new List<string>();
        PreparedDataInColumns = new Dictionary<string, List<object>>();
        Fields = bckFields;
        if (Data != null)
        {
            // Ends are the last zero-based indices; Data 10x4 gives _rowEnd 9 and _columnEnd 3.
            _rowEnd = Data.GetLength(0) - 1;
            _columnEnd = Data.GetLength(1) - 1;

            var rows = new DataItem[Data.GetLength(0), Data.GetLength(1)];
            for (var i = 0; i < Data.GetLength(0); i++)
                for (var j = 0; j < Data.GetLength(1); j++)
                    rows[i, j] = new DataItem(Data[i, j]);
            PreparedData = rows;
            CurrentData = new PreparedData {Rows = PreparedData, StartPoint = StartPoint};
            TranslateDataIntoColumns(new List<int>());
            // With isReset true the pending inputs are reset to the displayed values too.
            initFirstLastRowColumn(true, true, true, true, true, true
            );
        }
    }
    /// <summary>
    /// Each flag chooses which group of displayed values to recompute; labels recomputes Labels,
    /// and isReset also copies the displayed values into the pending ones.
    /// </summary>
    private void initFirstLastRowColumn(bool firstRow, bool lastRow, bool firstColumn, bool lastColumn, bool labels,
        bool isReset)
    {
        if (PreparedData != null)
        {
            if (PreparedData.GetLength(0) > 0)
            {
                if (firstRow)
                {
                    // UI values are one-based: _rowStart 0 and _rowEnd 9 give FirstRow 1 with
                    // range 1..10 and LastRow 10.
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
                FirstRow = 0;
                FirstRowMinValue = 0;
                FirstRowMaxValue = 0;
                LastRow = 0;
                LastRowMinValue = 0;
                LastRowMaxValue = 0;
            }
            if (PreparedData.GetLength(1) > 0)
            {
                if (firstColumn)
                {
                    if (FieldsMerged?.Count > 0 && !FieldsMerged.IsEmpty())
                    {
                        // The column bounds are clamped to the merged field count so the name
                        // lookup stays in range after columns were combined or excluded.
                        if (FieldsMerged.Count <= _columnStart)
                            _columnStart = FieldsMerged.Count - 1;
                        FirstColumnValue = FieldsMerged[_columnStart];
                    }
                    else
                    {
                        // Without merged names the raw field list supplies the name.
                        FirstColumnValue = Fields[_columnStart];
                    }

                    FirstColumnMinValue = _columnStart + 1;
                    FirstColumnMaxValue = _columnEnd + 1;
                }

                if (lastColumn)
                {
                    if (FieldsMerged?.Count > 0 && !FieldsMerged.IsEmpty())
                    {
                        if (FieldsMerged.Count <= _columnEnd)
                            _columnEnd = FieldsMerged.Count - 1;
                        LastColumnValue = FieldsMerged[_columnEnd];
                    }
                    else
                    {
                        LastColumnValue = Fields[_columnEnd];
                    }

                    LastColumnMinValue = _columnStart + 1;
                    LastColumnMaxValue = _columnEnd + 1;
                }
            }
            else
            {
                FirstColumn = 0;
                FirstColumnMinValue = 0;
                FirstColumnMaxValue = 0;
                FirstColumnValue = Fields.First();
                LastColumn = 0;
                LastColumnMinValue = 0;
                LastColumnMaxValue = 0;
                LastColumnValue = Fields.First();

            }


            // The label count is cells times Copies. Example: a 10x4 grid with Copies 1 gives 40.
            // LabelsMaxValue follows Labels even when labels is false.
            var res = PreparedData.GetLength(0) * PreparedData.GetLength(1);
            if (labels)
                Labels = res * Copies;
            LabelsMinValue = 1;
            LabelsMaxValue = Labels;
        }

        var columnList = new List<string>();
        // One letter name per column from the column start up to the maximum last column, built by
        // IntToLetters.
        for (var i = _columnStart; i < LastColumnMaxValue; i++)
            columnList.Add(StringArrayToDataViewConverter.IntToLetters(i));

        if (isReset)
        {
            PendingFirstRow = FirstRow;
            PendingLastRow = LastRow;
            PendingFirstColumnValue = FirstColumnValue;
            PendingLastColumnValue = LastColumnValue;
        }
        
        ColumnList = columnList;
    }


    private void checkRowsColumns()
	{
		// isReset false keeps what the user typed in the pending inputs.
		if (PreparedData != null)
			initFirstLastRowColumn(true, true, true, true, true, false);
	}

	public void ImportPropertiesChanged(IList<DataGridCellInfo> SelectedCells)
	{
		var bCheck = true;
		// Both checks always run and show their own message, but the crop below only happens when
		// both pass. CommitData runs either way.
		if (PendingFirstRow > PendingLastRow)
		{
			MessageBoxServicePlatformExtensions.Show(MessageBoxService, 
                    BrilaRix.Resources.Localization.Messages.Resources.FirstRowMoreThanLastRow,
					BrilaRix.Resources.Localization.Controls.Resources.DataImportError, MessageBoxButton.OK, MessageBoxImage.Error);
			bCheck = false;
		}
        // Pending column values are field names and are looked up in Fields.
        var fc = Fields.IndexOf(PendingFirstColumnValue);
        var tc = Fields.IndexOf(PendingLastColumnValue);
        if (fc > tc)
		{
			MessageBoxServicePlatformExtensions.Show(MessageBoxService, 
                    BrilaRix.Resources.Localization.Messages.Resources.FirstColumnMoreThanLastColumn,
					BrilaRix.Resources.Localization.Controls.Resources.DataImportError, MessageBoxButton.OK, MessageBoxImage.Error);
			bCheck = false;
		}
		CommitData();
		if (PreparedData != null && bCheck)
		{
			// The offsets are relative to the previous start because PreparedData is already
			// cropped. Example: from 10 rows with FirstRow 3 and LastRow 7, the offset is 2 and
			// rows 2..6 are kept; applying FirstRow 4 next gives offset 1 into the cropped grid,
			// which is original row 3.
			var rowStart = FirstRow - 1 - _rowStart;
			_rowStart = FirstRow - 1;
			var columnStart = FirstColumn - 1 - _columnStart;
			_columnStart = FirstColumn - 1;

			_rowEnd = LastRow - 1;
			_columnEnd = LastColumn - 1;
			var sr = _rowEnd - _rowStart + 1;
			var sc = _columnEnd - _columnStart + 1;
			var res = new DataItem[sr, sc];
			// Copying stops at the source edge, so cells of a range larger than the data stay
			// null.
			for (int ei = rowStart, si = 0; ei < PreparedData.GetLength(0) && si < res.GetLength(0); si++, ei++)
				for (int ej = columnStart, sj = 0; ej < PreparedData.GetLength(1) && sj < res.GetLength(1); sj++, ej++)
					res[si, sj] = PreparedData[ei, ej];

            PreparedData = res;
			CurrentData = new PreparedData {Rows = PreparedData, StartPoint = StartPoint};
			ColumnsToMerge = new List<List<int>>();
			TranslateDataIntoColumns(new List<int>());
		    // Only the label count is recomputed; the row and column values already hold what was
		    // committed.
		    initFirstLastRowColumn(false, false, false, false, true, false);
        }
	}

    public void ImportGridColumnReordered(ObservableCollection<DataGridColumn> args)
    {
        ColumnIndexes = args;
    }
    
	public void ImportGridSelectionChanged(IList<DataGridCellInfo> SelectedCells)
	{
		// Each selection change first hides and disables the combine block; Exclude and
		// Prefix/Suffix need any selection.
		IsEnabledCombineColumns = false;
		VisibilityOfCombineColumnsBlock = Visibility.Hidden;
		IsEnabledExclude = SelectedCells.Count > 0;
		IsEnabledPrefixAndSuffix = SelectedCells.Count > 0;
		if (SelectedCells.Count > 0)
		{
			var columns = getSelectedColumns(SelectedCells);
			if (columns.Count > 1)
			{
				// Combining needs at least two columns adjacent in display order. Example:
				// positions 2, 3, 4 enable it; 2 and 4 do not; a single column leaves it off.
				columns.Sort();
                // Seeing that columns are adjacent
				IsEnabledCombineColumns = true;
				for (var i = 0; i < columns.Count - 1; i++)
					if (columns[i + 1] - columns[i] != 1)
					{
						IsEnabledCombineColumns = false;
						return;
					}
			}
		}
	}

	public void InitFormat(Format format)
	{
		// Setting Format through the property also announces AvailableFonts.
		Format = format;
	}

	// IDataGenerator members

	public List<string> GenerateLabelsData(DataGrid dataImportGrid)
	{
		Action<List<string>> fillSet = l =>
		{
			// The outer loop runs over rows when ImportByRow is set and over columns otherwise.
			// Example for a 2x3 grid: by row (0,0),(0,1),(0,2),(1,0)...; by column
			// (0,0),(1,0),(0,1)...
			if (PreparedData != null)
				for (var i = 0; i < PreparedData.GetLength(!ImportByRow ? 1 : 0); i++)
					for (var j = 0; j < PreparedData.GetLength(ImportByRow ? 1 : 0); j++)
					{
                        var ij = ImportByRow ? j : i;
                        if(dataImportGrid != null)
                            ij = getDataIndexByDisplayIndex(dataImportGrid.Columns, ij);

                        // This returns the dataItem either by a row or by a column
						var dataItem = PreparedData[ImportByRow? i : j, ij]; 
						// Per-cell copies come from the DataItem text; text that is not a number
						// counts as 1, and "0" emits nothing for that cell.
						if (!int.TryParse(dataItem.Copies, out var copies))
							copies = 1;
						for (var k = 0; k < copies; k++)
							l.Add(dataItem.ToString());
					}
		};

		var innerResult = new List<string>();
		// With Collate the whole sequence repeats Copies times. Without it the sequence is
		// produced once, and Copies has no effect here.
		if (Collate)
		{
			for (var c = 0; c < Copies; c++)
				fillSet(innerResult);
		}
		else
			fillSet(innerResult);

		return innerResult;
	}

    private int getDataIndexByDisplayIndex(ObservableCollection<DataGridColumn> columns, int displayIndex){
        var dataIndex = displayIndex;
        // Returns the position in the grid's Columns collection whose DisplayIndex matches. If
        // none matches, the display index itself is used.
        for (var b = 0; b < columns.Count; b++)
        {
            if (displayIndex == columns[b].DisplayIndex)
            {
                dataIndex = b;
                break;
            }
        }
        return dataIndex;
    }

	/// <summary>
	/// Next follows the provider's page route: the query type page leads to the tables (the
	/// wizard) or to the hand-written query.
	/// </summary>
	public void WizardNext(RoutedEventArgs args)
	{
		var wizard = (Wizard) args.OriginalSource;
		// The navigation helper picks the next page from the current page index, the provider and
		// the wizard flag. A non-positive result leaves the page's NextPage as it was.
		int next = BrilaRix.Controls.Wizards.DatabaseImport.DatabaseImportWizardNavigation.GetDatabaseImportNextPage(wizard.Items.IndexOf(wizard.CurrentPage), DBProvider, UseWizard);
		if (next > 0)
		{
			wizard.CurrentPage.NextPage = (BrilaRix.Controls.Wizards.Toolkit.WizardPage) wizard.Items[next];
		}
	}

	public void Finish(RoutedEventArgs args)
	{
		// The final page's content must be the formatting page, whose grid is stored before
		// FinishClicked so listeners of that flag can already read it.
		DataImportGrid = ((DataFormatting) ((Wizard) args.OriginalSource).CurrentPage.Content).ImportGrid;
		FinishClicked = true;
	}

	// INotifyPropertyChanged implementation

	public event PropertyChangedEventHandler PropertyChanged;

	[NotifyPropertyChangedInvocator]
	protected virtual void OnPropertyChanged(string propertyName)
	{
		// Listeners are notified first. For SQL Server, a change to a credential property starts a
		// background database listing once the connection details are ready.
		if (PropertyChanged != null)
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        
        if(DBProvider == DatabaseProvider.SqlServer)
        {
            if (propertyName == "Server" || propertyName == "Password" || propertyName == "UserName" ||
                propertyName == "UseWindowsAuthentication")
                if (ConnectionInformationReady())
                    Task.Run(() =>
                    {
                        var sqlServerIntegration = new SqlServerIntegration(SqlServerConnectionString);
                        // Databases is not one of the trigger names, so its own notification from
                        // this task does not start another listing.
                        Databases = sqlServerIntegration.ListSqlServerDatabases();
                    });
        }
	}
	
	public virtual void RaisePropertyChanged(string propertyName)
	{
		// Public entry point that goes through the same path, including the database listing
		// check.
		OnPropertyChanged(propertyName);
	}

    internal static (string schema, string tableName) ExtractSchemaAndTableName(string tableName)
    {
        // Splits on dots, takes the first part as schema and the last as table, both lowercased.
        // Example: "dbo.Orders" gives ("dbo", "orders"), "Orders" gives ("", "orders"), and
        // "db.dbo.Orders" gives ("db", "orders") with the middle part ignored.
        var parts = tableName.Split('.');
        if (parts.Length > 1)
        {
            return (parts.First().ToLower(), parts.Last().ToLower());
        }
        else
        {
            return ("", parts.First().ToLower());
        }
    }
}
