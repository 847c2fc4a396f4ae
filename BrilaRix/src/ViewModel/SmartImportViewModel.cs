/*
 * Runs a two-step wizard that loads a template's placeholders from a project, imports rows from a
 * file or database through dialog view models, and maps each placeholder to an imported column.
 * Imported data goes through ProcessDataImportViewModel or ProcessDatabaseDataImportViewModel.
 * These crop it to the chosen 1-based row and column window, repeat it by the copy count, store it
 * in Data and ColumnNames, load the first preview page and rebuild the mappings. Sessions are
 * written to .sims JSON files and read back from them; loading reopens the template, re-reads the
 * saved source and falls back to the cached grid if that fails. The fields
 * databaseDataImportViewModel and LastFileImportViewModel record the last source used, and a
 * non-null database view model decides how a session is saved. RecentFiles must be assigned before
 * any open or save path runs, because those paths call it without a null check.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.Model;
using BrilaRix.Model.DB;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.UI;
using BrilaRix.Model.Wizard;
using BrilaRix.Runtime;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using Messages = BrilaRix.Resources.Localization.Messages.Resources;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls;
    /// <summary>
    /// MVVM ViewModel for the Smart Import Wizard – controls the import-to-mapping pipeline.
    /// </summary>
    public partial class SmartImportViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Save and load share these settings. TypeNameHandling.Auto writes a $type entry wherever
        /// the runtime type differs from the declared one, such as a DatabaseDataSource held in the
        /// SmartImportDataSource-typed DataSource property. On reading, the binder limits which
        /// types those entries can resolve to.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Newtonsoft.Json.Formatting.Indented,
            SerializationBinder = new SessionTypesBinder()
        };

        /// <summary>
        /// Resolves embedded type names only to types of the session model assemblies.
        /// </summary>
        private sealed class SessionTypesBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            /// <summary>
            /// Holds the names of the assemblies that contain SmartImportSession,
            /// SmartImportDataSource and PlaceholderMapping, compared case-insensitively. If two of
            /// them live in the same assembly, the set simply holds fewer names.
            /// </summary>
            private static readonly HashSet<string> AllowedAssemblies = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                typeof(SmartImportSession).Assembly.GetName().Name,
                typeof(SmartImportDataSource).Assembly.GetName().Name,
                typeof(PlaceholderMapping).Assembly.GetName().Name
            };

            /// <summary>
            /// Json.NET calls this for each embedded type name it meets while deserializing a
            /// session.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Rejects a type name that has no assembly part, or one that names an assembly
                // outside the set, before any type lookup is attempted.
                if (assemblyName == null || !AllowedAssemblies.Contains(assemblyName))
                    throw new JsonSerializationException("Type not allowed: " + typeName);
                // The default binder resolves the type only after the assembly name has passed the
                // check above.
                var type = base.BindToType(assemblyName, typeName);
                // Checks the resolved type's own assembly again, and for a generic type each of
                // its type arguments. A generic type defined in an allowed assembly is still
                // rejected if any argument comes from another assembly.
                if (!AllowedAssemblies.Contains(type.Assembly.GetName().Name)
                    || (type.IsGenericType && type.GetGenericArguments().Any(a => !AllowedAssemblies.Contains(a.Assembly.GetName().Name))))
                    throw new JsonSerializationException("Type not allowed: " + typeName);
                return type;
            }
        }

        /// <summary>
        /// Gets the singleton FileManager instance managing workspace and project state.
        /// </summary>
        FileManager _fileManager = FileManager.Instance;

        /// <summary>
        /// Cancel command for dialog buttons.
        /// </summary>
        readonly UICommand cancelCommand = new UICommand
        {
            Id = MessageBoxResult.Cancel,
            Caption = Controls.Resources.Cancel,
            IsCancel = true,
            IsDefault = false
        };
        #region ViewModelProperties

        /// <summary>
        /// The session being edited. Saved to a <c>.sims</c> file and can be reloaded.
        /// </summary>
        private SmartImportSession _currentSession;

        /// <summary>
        /// Like most setters here, raises PropertyChanged only when the value actually changes, so
        /// repeated assignments of the same value do not refresh bindings.
        /// </summary>
        public virtual SmartImportStep CurrentStep
        {
            get => _currentStep;
            set { if (_currentStep == value) return; _currentStep = value; RaisePropertyChanged(nameof(CurrentStep)); }
        }
        public virtual string SelectedFile
        {
            get => _selectedFile;
            // The ordinal comparison means a change in letter case alone still counts as a change
            // and raises the event.
            set { if (string.Equals(_selectedFile, value, StringComparison.Ordinal)) return; _selectedFile = value; RaisePropertyChanged(nameof(SelectedFile)); }
        }
        public virtual string SelectedFileFullPath
        {
            get => _selectedFileFullPath;
            set { if (string.Equals(_selectedFileFullPath, value, StringComparison.Ordinal)) return; _selectedFileFullPath = value; RaisePropertyChanged(nameof(SelectedFileFullPath)); }
        }
        /// <summary>
        /// Gets or sets the prepared label data.
        /// </summary>
        public virtual DataItem[,] PreparedData
        {
            get => _preparedData;
            // Unlike the neighbouring setters, this one raises on every assignment, even when the
            // same array is assigned again.
            set { _preparedData = value; RaisePropertyChanged(nameof(PreparedData)); }
        }
        /// <summary>
        /// Gets or sets the current state of the embedded label editor.
        /// </summary>
        public virtual EditorState EditorState
        {
            get => _editorState;
            // The comparison is by reference, so an editor state object that is mutated in place
            // does not raise anything.
            set { if (ReferenceEquals(_editorState, value)) return; _editorState = value; RaisePropertyChanged(nameof(EditorState)); }
        }
        /// <summary>
        /// Gets the column names parsed from the source file.
        /// </summary>
        public ObservableCollection<string> ColumnNames
        {
            get => _columnNames;
            set { if (ReferenceEquals(_columnNames, value)) return; _columnNames = value; RaisePropertyChanged(nameof(ColumnNames)); }
        }
        /// <summary>
        /// Returns the currently selected data source type index (file, database, etc.),
        /// or -1 if none is selected.
        /// </summary>
        public virtual int SelectedDataSource
        {
            get => _selectedDataSource;
            // The constructor sets this to -1, meaning no data source has been chosen yet.
            set { if (_selectedDataSource == value) return; _selectedDataSource = value; RaisePropertyChanged(nameof(SelectedDataSource)); }
        }
        /// <summary>
        /// The 2D string data (rows × columns) presented in the Data Preview grid.
        /// </summary>
        public string[,] Data
        {
            get => _data;
            set
            {
                // Stores the array only. PagedRows is not reloaded here, so every path that
                // assigns Data follows up with LoadPage(0).
                _data = value;

                // TotalPages, PageDisplay and HasPagination are computed from Data's row count, so
                // they are raised here for bindings to re-read them.
                RaisePropertyChanged(nameof(TotalPages));
                RaisePropertyChanged(nameof(PageDisplay));
                RaisePropertyChanged(nameof(HasPagination));
                RaisePropertyChanged(nameof(Data));
            }
        }

        /// <summary>
        /// Gets the current page of paginated row data for display in the mapping grid.
        /// </summary>
        public ObservableCollection<string[]> PagedRows { get => _pagedRows; private set { if (ReferenceEquals(_pagedRows, value)) return; _pagedRows = value; RaisePropertyChanged(nameof(PagedRows)); } }
        /// <summary>
        /// Current zero-based page index.
        /// </summary>
        public int CurrentPage { get => _currentPage; private set { if (_currentPage == value) return; _currentPage = value; RaisePropertyChanged(nameof(CurrentPageDisplay)); RaisePropertyChanged(nameof(PageDisplay)); RaisePropertyChanged(nameof(CurrentPage)); } }
        /// <summary>
        /// Total number of pages calculated from <see cref="Data"/> rows and <see cref="PageSize"/>.
        /// </summary>
        public int TotalPages => Data is null ? 0 : (int)Math.Ceiling(Data.GetLength(0) / (double)PageSize);
        /// <summary>
        /// 1-based page number for UI display.
        /// </summary>
        public int CurrentPageDisplay => CurrentPage + 1;
        /// <summary>
        /// Formatted page display string, e.g. "1/5".
        /// </summary>
        public string PageDisplay => TotalPages > 0 ? $"{CurrentPage + 1}/{TotalPages}" : "0/0";
        /// <summary>
        /// Whether pagination controls should be shown (more than one page).
        /// </summary>
        public bool HasPagination => TotalPages > 1;
        /// <summary>
        /// Gets or sets the selected template Document
        /// </summary>
        public virtual Document Document
        {
            get => _document;
            set { if (ReferenceEquals(_document, value)) return; _document = value; RaisePropertyChanged(nameof(Document)); }
        }
        /// <summary>
        /// Gets or sets the collection of placeholder definitions from the selected template.
        /// </summary>
        public virtual ObservableCollection<PlaceholderData> PlaceHolders
        {
            get => _placeHolders;
            set { if (ReferenceEquals(_placeHolders, value)) return; _placeHolders = value; RaisePropertyChanged(nameof(PlaceHolders)); }
        }
        /// <summary>
        /// Most recently used files list.
        /// </summary>
        public RecentFilesList RecentFiles
        {
            get => _recentFiles;
            set
            {
                if (ReferenceEquals(_recentFiles, value)) return;
                _recentFiles = value;
                // RecentTemplates and RecentConfigurations are filtered views over this list, so
                // replacing the list raises them too.
                RaisePropertyChanged(nameof(RecentTemplates));
                RaisePropertyChanged(nameof(RecentConfigurations));
                RaisePropertyChanged(nameof(RecentFiles));
            }
        }
        /// <summary>
        /// Recently used template files (*.pwt).
        /// </summary>
        public IEnumerable<RecentFile> RecentTemplates =>
            RecentFiles?.Where(f => f.FullPath?.EndsWith(".pwt", StringComparison.OrdinalIgnoreCase) == true);
        /// <summary>
        /// Recently used smart import session files (*.sims).
        /// </summary>
        public IEnumerable<RecentFile> RecentConfigurations =>
            RecentFiles?.Where(f => f.FullPath?.EndsWith(".sims", StringComparison.OrdinalIgnoreCase) == true);
        /// <summary>Gets or sets the current data source context.</summary>
        public SmartImportDataSource CurrentDataSource { get => _currentDataSource; set { if (ReferenceEquals(_currentDataSource, value)) return; _currentDataSource = value; RaisePropertyChanged(nameof(CurrentDataSource)); } }
        /// <summary>Gets the collection of placeholder-to-column mappings built for the mapping step.</summary>
        public ObservableCollection<PlaceholderMapping> PlaceholderMappings { get => _placeholderMappings; set { if (ReferenceEquals(_placeholderMappings, value)) return; _placeholderMappings = value; RaisePropertyChanged(nameof(PlaceholderMappings)); } }
        #endregion
    }

    #region Nested Types

    public partial class SmartImportViewModel
    {
        // Nested types
        /// <summary>Represents the ordered steps of the smart import wizard.</summary>
        public enum SmartImportStep
        {
            ImportFile,
            Mapping
        }

        // Services
        [ServiceProperty(Key = "SelectDatabaseDialogService")]
        protected virtual IDialogService SelectDatabaseDialogService { get { return null; } }
        /// <summary>
        /// The getters return null. When the view model is created through ViewModelSource, these
        /// virtual properties are overridden at runtime to resolve the service registered under
        /// each key. An instance built with new keeps them null.
        /// </summary>
        [ServiceProperty(Key = "SQLServerDataImportDialogService")]
        protected virtual IDialogService SQLServerDataImportDialogService { get { return null; } }
        [ServiceProperty(Key = "OracleDataImportDialogService")]
        protected virtual IDialogService OracleDataImportDialogService { get { return null; } }
        [ServiceProperty(Key = "DataImportDialogService")]
        protected virtual IDialogService DataImportDialogService { get { return null; } }
        [ServiceProperty(Key = "AccessDataImportDialogService")]
        protected virtual IDialogService AccessDataImportDialogService { get { return null; } }
        [ServiceProperty(Key = "PdfDataImportDialogService")]
        protected virtual IDialogService PdfDataImportDialogService { get { return null; } }
        [ServiceProperty(Key = "ImageDataImportDialogService")]
        protected virtual IDialogService ImageDataImportDialogService { get { return null; } }
        #endregion
    }
    #region Constructors

    public partial class SmartImportViewModel
    {
        /// <summary>
        /// Starts collections and arrays empty rather than null, so bindings and the Count and
        /// GetLength calls elsewhere work before any import. RecentFiles is not set here.
        /// </summary>
        public SmartImportViewModel()
        {
            PlaceHolders = new ObservableCollection<PlaceholderData>();
            PreparedData = new DataItem[0, 0];
            SelectedDataSource = -1;
            SelectedFile = string.Empty;
            ColumnNames = new ObservableCollection<string>();
            // Assigned last; its setter raises the pagination properties, and zero rows give
            // TotalPages 0 and PageDisplay "0/0".
            Data = new string[0, 0];
        }
    }
    #endregion

    #region Methods

    public partial class SmartImportViewModel
    {
        // Methods
        #region RaisePropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this class's own PropertyChanged event; the null-conditional call does nothing
        /// when there are no subscribers.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Public entry used by the database selection dialog for Excel, text and XML sources; it
        /// defaults to delimited text.
        /// </summary>
        public void DataImport(FileDBEnum fileDBType = FileDBEnum.Text)
        {
            PerformDataImport(fileDBType);
        }

        /// <summary>Handles SelectDatabaseDialog for database dialog.</summary>
        #region database dialog

        public void SelectDatabaseDialog()
        {
            // Created through ViewModelSource so that the selection view model gets its services
            // and POCO behaviour.
            var viewModel = ViewModelSource.Create<SelectDatabaseViewModel>(() => new SelectDatabaseViewModel());
            // The execute action is empty; only CanExecute matters, enabling Select once an item
            // is chosen. The third argument turns off the command manager, so CanExecuteChanged
            // must be raised by hand.
            var cmd = new DelegateCommand<CancelEventArgs>( //Create command for 'ok' button
                x => { },
                x => viewModel.SelectedItem is not null,
                false
            );
            // Re-evaluates the Select button on any property change of the selection view model,
            // since SelectedItem is not tracked on its own.
            viewModel.PropertyChanged += (o, e) => cmd.RaiseCanExecuteChanged(); //raise command's CanExecuteChanged when property name has changed

            UICommand okCommand = new UICommand
            {
                Caption = Controls.Resources.Select,
                IsCancel = false,
                IsDefault = true,
                Command = cmd
            };
            var commands = new List<UICommand> { okCommand, cancelCommand };

            string ViewTitle = Controls.Resources.ImportFromDatabase;
            // ShowDialog returns the UICommand the user clicked, which is compared against
            // okCommand below.
            var result = SelectDatabaseDialogService.ShowDialog(commands, ViewTitle, viewModel);
            // A double-click in the list counts as OK even if the dialog closed some other way.
            if (result == okCommand || viewModel.DoubleClicked)
            {
                // Upper-casing makes the keyword checks case-insensitive. The first matching
                // branch wins, so an item whose name contains both "SQL SERVER" and "TEXT" goes to
                // SQL Server.
                string selectedItem = viewModel.SelectedItem.Value.ToUpper();
                if (selectedItem.Contains("SQL SERVER"))
                {
                    // Kept in the field, not a local, because saving later reads the provider,
                    // connection and range settings from it.
                    databaseDataImportViewModel = ViewModelSource.Create<DatabaseDataImportViewModel>(() => new DatabaseDataImportViewModel(DatabaseProvider.SqlServer));
                    SQLServerDataImportDialogService.ShowDialog(null, ViewTitle, databaseDataImportViewModel);
                    if (databaseDataImportViewModel.FinishClicked)
                    {
                        // Pass Data to DataImportGrid Data
                        ProcessDatabaseDataImportViewModel();
                    }
                }
                else if (selectedItem.Contains("ORACLE"))
                {
                    databaseDataImportViewModel = ViewModelSource.Create<DatabaseDataImportViewModel>(() => new DatabaseDataImportViewModel(DatabaseProvider.Oracle));
                    OracleDataImportDialogService.ShowDialog(null, ViewTitle, databaseDataImportViewModel);
                    if (databaseDataImportViewModel.FinishClicked)
                    {
                        // Pass Data to DataImportGrid Data
                        ProcessDatabaseDataImportViewModel();
                    }
                }
                else if (selectedItem.Contains("ACCESS"))
                {
                    // Access opens its own file-based database dialog and sets
                    // databaseDataImportViewModel itself.
                    PerformDataImportAccess();
                }
                else if (selectedItem.Contains("EXCEL"))
                {
                    // Excel, text and XML go through PerformDataImport, which also clears
                    // databaseDataImportViewModel.
                    DataImport(FileDBEnum.Excel);
                }
                else if (selectedItem.Contains("TEXT"))
                {
                    DataImport(FileDBEnum.Text);
                }
                else if (selectedItem.Contains("XML"))
                {
                    DataImport(FileDBEnum.XML);
                }
                else if (selectedItem.Contains("PDF"))
                {
                    // Stored in LastFileImportViewModel so that SaveSmartImportSession can read
                    // the file path and ranges afterwards.
                    LastFileImportViewModel = ViewModelSource.Create<DataImportViewModel>(() => new DataImportViewModel());
                    var viewModel2 = LastFileImportViewModel;
                    viewModel2.SelectedDataSource = (int)FileDBEnum.PDF;
                    string ViewTitle2 = Controls.Resources.PdfDataImport;
                    viewModel2.OpenFile(MessageBoxService);
                    // An empty file name means the file chooser was cancelled, so no import dialog
                    // is shown.
                    if (!string.IsNullOrEmpty(viewModel2.FileName))
                    {
                        PdfDataImportDialogService.ShowDialog(null, ViewTitle2, viewModel2);
                        if (viewModel2.FinishClicked)
                        {
                            ProcessDataImportViewModel(viewModel2);
                        }
                    }
                }
                else if (selectedItem.Contains("IMAGE"))
                {
                    // Follows the same flow as PDF; only the source type and the dialog service
                    // differ.
                    LastFileImportViewModel = ViewModelSource.Create<DataImportViewModel>(() => new DataImportViewModel());
                    var viewModel2 = LastFileImportViewModel;
                    viewModel2.SelectedDataSource = (int)FileDBEnum.Image;
                    string ViewTitle2 = Controls.Resources.PdfDataImport;
                    viewModel2.OpenFile(MessageBoxService);
                    if (!string.IsNullOrEmpty(viewModel2.FileName))
                    {
                        ImageDataImportDialogService.ShowDialog(null, ViewTitle2, viewModel2);
                        if (viewModel2.FinishClicked)
                        {
                            ProcessDataImportViewModel(viewModel2);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>Handles LoadSessionFromFile for load from file.</summary>
        public void LoadSessionFromFile()
        {
            // CheckFileExists makes the dialog refuse paths that do not exist, although
            // LoadSmartImportSession checks again.
            var dlg = new OpenFileDialog
            {
                Filter = "Smart Import Session (*.sims)|*.sims|All files (*.*)|*.*",
                DefaultExt = ".sims",
                CheckFileExists = true,
                Multiselect = false
            };

            // ShowDialog returns a nullable bool; both false and null mean the user did not
            // confirm a file.
            if (dlg.ShowDialog() != true)
                return;

            // Shows any failure during loading as a message instead of letting it escape: a
            // missing file, bad JSON, a rejected type, a wrong version or a failed source with no
            // cache.
            try
            {
                LoadSmartImportSession(dlg.FileName);
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(Messages.OpenFileError + " (" + ex.Message + ")");
            }
        }

        /// <summary>Handles SaveSmartImportSession for save smart import session.</summary>
        public void SaveSmartImportSession()
        {
            // Only the file path is chosen here; the session content comes from the import view
            // models and the current grid and mappings.
            var dlg = new SaveFileDialog
            {
                Filter = "Smart Import Session (*.sims)|*.sims",
                DefaultExt = ".sims"
            };
            if (dlg.ShowDialog() != true)
                return;

            // Create data source
            SmartImportDataSource datasource = null;
            // A non-null database import view model decides that a database source is saved;
            // otherwise the last file import is used.
            if (databaseDataImportViewModel is not null)
            {
                // LastRow is saved as null when it equals the full row count, meaning "to the
                // end", so a reload takes every row the source has by then. With 50 rows, LastRow
                // 50 saves null and LastRow 30 saves 30.
                datasource = new DatabaseDataSource
                {
                    Provider = databaseDataImportViewModel.DBProvider,
                    Server = databaseDataImportViewModel.Server,
                    Database = databaseDataImportViewModel.Database,
                    UserName = databaseDataImportViewModel.UserName,
                    Password = databaseDataImportViewModel.Password,
                    UseWindowsAuthentication = databaseDataImportViewModel.UseWindowsAuthentication,
                    FilePath = databaseDataImportViewModel.FileName,
                    Query = databaseDataImportViewModel.SqlStatement,
                    Copies = databaseDataImportViewModel.Copies,
                    FirstRow = databaseDataImportViewModel.FirstRow,
                    LastRow = (databaseDataImportViewModel.LastRow != databaseDataImportViewModel.Data.GetLength(0)) ? databaseDataImportViewModel.LastRow : null,
                    FirstColumnValue = databaseDataImportViewModel.FirstColumnValue,
                    LastColumnValue = databaseDataImportViewModel.LastColumnValue
                }; 
            }
            else
            {
                // Stays an empty list for non-PDF sources, so TableIndexes is never null in a
                // saved file source.
                var tablesIndexes = new List<int>();
                // This branch assumes LastFileImportViewModel was set by an earlier file import.
                if (LastFileImportViewModel.SelectedDataSource == (int)FileDBEnum.PDF)
                    tablesIndexes = LastFileImportViewModel.SelectedTables.Select(i => i.Index).ToList();
                // The same null-for-full-count rule applies to LastRow here, and HeaderRow is
                // saved only when a header row is in use.
                datasource = new FileDataSource
                {
                    FileType = (FileDBEnum)LastFileImportViewModel.SelectedDataSource,
                    FilePath = LastFileImportViewModel.FileName,
                    Copies = LastFileImportViewModel.Copies,
                    FirstRow = LastFileImportViewModel.FirstRow,
                    LastRow = (LastFileImportViewModel.LastRow == LastFileImportViewModel.Data.GetLength(0)) ? null : LastFileImportViewModel.LastRow,
                    FirstColumn = LastFileImportViewModel.FirstColumn,
                    LastColumn = LastFileImportViewModel.LastColumn,
                    Delimiter = LastFileImportViewModel.DelimiterIndex,
                    OtherDelimiter = LastFileImportViewModel.OtherDelimiter,
                    TableIndexes = tablesIndexes,
                    HeaderRow = (LastFileImportViewModel.UseHeaderRow) ? LastFileImportViewModel.HeaderRowIndex.Value : null
                }; 
            }   
            // A write or serialization error is shown, and the return skips both the recent list
            // update and the confirmation.
            try
            {
                SaveSmartImportSession(dlg.FileName, datasource);
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message);
                return;
            }
            // RecentFiles is changed in place, so RefreshRecentLists is needed for the filtered
            // views to update.
            RecentFiles.Add(dlg.FileName);
            RecentFiles.Save();
            RefreshRecentLists();
            // Show confirmation
            MessageBoxService.Show(string.Format(Messages.ConfigurationSaved, Environment.NewLine + dlg.FileName), Controls.Resources.Details, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>Handles ApplyCopies for apply copies.</summary>
        private string[,] ApplyCopies(string[,] source, int copies)
        {
            // Returns the same array instance unchanged when copies is 1, 0 or negative, or when
            // the source is null.
            if (copies <= 1 || source == null)
                return source;

            int origRows = source.GetLength(0);
            int cols = source.GetLength(1);
            // Stacks complete copies of the block one after another rather than repeating each
            // row. Rows A and B with copies 3 give A, B, A, B, A, B.
            string[,] result = new string[origRows * copies, cols];

            for (int copyBlock = 0; copyBlock < copies; copyBlock++)
            {
                for (int originalRowsIndexer = 0; originalRowsIndexer < origRows; originalRowsIndexer++)
                {
                    for (int originalColsIndexer = 0; originalColsIndexer < cols; originalColsIndexer++)
                    {
                        // With two source rows, row 1 of copy block 2 lands at target row 2 * 2 +
                        // 1 = 5.
                        result[(copyBlock * origRows) + originalRowsIndexer, originalColsIndexer] = source[originalRowsIndexer, originalColsIndexer];
                    }
                }
            }

            return result;
        }

        /// <summary>Loads a specific page of data into <see cref="PagedRows"/> for display.</summary>
        public void LoadPage(int page)
        {
            // With null Data, the current preview and page index are left untouched.
            if (Data is null)
                return;

            // Clears in place so that the bound collection instance stays the same.
            PagedRows.Clear();

            int totalRows = Data.GetLength(0);
            int totalCols = Data.GetLength(1);
            // With 45 rows and PageSize 20, page 2 gives startRow 40 and endRow min(60, 45) = 45,
            // so five rows. A page past the end yields an empty list; NextPage and PreviousPage
            // keep the index in range.
            int startRow = page * PageSize;
            int endRow = Math.Min(startRow + PageSize, totalRows);

            for (var ri = startRow; ri < endRow; ri++)
            {
                // Each row is copied into a new array, so the preview rows do not share storage
                // with Data.
                var row = new string[totalCols];
                for (var ci = 0; ci < totalCols; ci++)
                {
                    row[ci] = Data[ri, ci];
                }
                PagedRows.Add(row);
            }

            // The CurrentPage setter raises only on change. The explicit raises cover reloading
            // the same page after Data was replaced, such as LoadPage(0) after a new import while
            // already on page 0.
            CurrentPage = page;
            RaisePropertyChanged(nameof(CurrentPage));
            RaisePropertyChanged(nameof(TotalPages));
            RaisePropertyChanged(nameof(HasPagination));
            RaisePropertyChanged(nameof(CurrentPageDisplay));
            RaisePropertyChanged(nameof(PageDisplay));
        }

        /// <summary>Advances to the next page of data, if available.</summary>
        public void NextPage()
        {
            // With TotalPages 3 and CurrentPage 2, 3 < 3 is false and the page stays put.
            if (CurrentPage + 1 < TotalPages)
            {
                LoadPage(CurrentPage + 1);
            }
        }

        /// <summary>Returns to the previous page of data, if possible.</summary>
        public void PreviousPage()
        {
            if (CurrentPage > 0)
            {
                LoadPage(CurrentPage - 1);
            }
        }

        /// <summary>
        /// Auto-initializes PlaceholderMappings from PlaceHolders and ColumnNames, matching columns by title.
        /// </summary>
        private void BuildPlaceholderMappings()
        {
            // With no columns there is nothing to map, so the mapping collection becomes null
            // rather than a list of empty mappings.
            if (PlaceHolders == null || ColumnNames == null || ColumnNames.Count == 0)
            {
                PlaceholderMappings = null;
                return;
            }
            // Creates one mapping per placeholder, in placeholder order. SelectedColumn is the
            // first column whose trimmed name equals the trimmed title ignoring case, otherwise
            // null, so title " Name " picks column "name". Among duplicate column names, the first
            // one wins.
            PlaceholderMappings = new ObservableCollection<PlaceholderMapping>(
                PlaceHolders.Select(ph => new PlaceholderMapping
                {
                    PlaceholderTitle = ph.Title,
                    PlaceholderDescriptor = ph.Descriptor,
                    SelectedColumn = ColumnNames.FirstOrDefault(c =>
                        string.Equals(c?.Trim(), ph.Title?.Trim(), StringComparison.OrdinalIgnoreCase))
                })
            );
        }

        /// <summary>Handles SaveSmartImportSession for save smart import session.</summary>
        public void SaveSmartImportSession(string filePath, SmartImportDataSource dataSource)
        {
            // A session always needs a template path, because loading reopens the template before
            // anything else.
            if (string.IsNullOrEmpty(SelectedFileFullPath))
                throw new InvalidOperationException("No template selected.");

            // Writes Version 1, the only version loading accepts. CachedData holds the current
            // Data array itself, so a later load can fall back to it.
            var session = new SmartImportSession
            {
                TemplatePath = SelectedFileFullPath,
                DataSource = dataSource,
                PlaceholderMappings = PlaceholderMappings?.ToList(),
                Version = 1,
                CachedData = Data,
                CachedColumnNames = ColumnNames?.ToList()
            };

            // Serialized with the shared settings, so the concrete data source subtype is recorded
            // as $type.
            var json = JsonConvert.SerializeObject(session, _jsonSettings);
            // Overwrites any existing file at that path.
            File.WriteAllText(filePath, json);
        }

        /// <summary>Handles LoadSmartImportSession for load smart import session.</summary>
        public void LoadSmartImportSession(string filePath)
        {
            // Fails with the localized message and the path before any reading is attempted.
            if (!File.Exists(filePath))
                throw new FileNotFoundException(Messages.SessionFileNotFound, filePath);

            var json = File.ReadAllText(filePath);
            // The binder in _jsonSettings rejects embedded types outside the session assemblies
            // with a JsonSerializationException.
            var session = JsonConvert.DeserializeObject<SmartImportSession>(json, _jsonSettings);

            // A file containing only the JSON literal null deserializes to null.
            if (session == null)
                throw new Exception(Messages.InvalidSessionFile);

            // Assigned before the version check, because RebuildFromFile later reads
            // _currentSession.CachedColumnNames; it stays assigned even if the version is
            // rejected.
            _currentSession = session;

            if (session.Version != 1)
                throw new NotSupportedException(Messages.UnsupportedSessionVersion);

            // Open the template file to burn in format
            var (recentFile, project) = OpenProject(session.TemplatePath);

            // The template format is in the Document within the projcet
            RecentFiles.Add(filePath);
            // The session is added to the recent list before its data source is read, so it is
            // listed even if the fallback fails later.
            RecentFiles.Save();
            RefreshRecentLists();
            // Only the first document's format is used, and it is passed on to the database
            // rebuild; First throws if the project has no documents.
            var format = project.Documents.First().Format;

            // Load data source based on type
            CurrentDataSource = session.DataSource;

            // Tracks whether the fresh load worked, and keeps its error so the fallback warning
            // can show it.
            bool success = false;
            Exception loadEx = null;
            try
            {
                // Runs the same processing as an interactive import, which sets Data, ColumnNames,
                // the first page and auto-built mappings.
                RebuildDataFromDataSource(CurrentDataSource, format);
                // Copies the fresh grid and column names into the in-memory session object.
                UpdateCachedData(_currentSession);
                if (session.PlaceholderMappings != null)
                    PlaceholderMappings = new ObservableCollection<PlaceholderMapping>(session.PlaceholderMappings);
                // Re‑save with new cached data
                SaveSmartImportSession(filePath, _currentSession.DataSource);
                // Reached only if the rebuild, the mapping restore and the rewrite of the session
                // file with the fresh grid all succeeded. An exception in any of them, including
                // the file write, leads to the fallback.
                success = true;
            }
            catch (Exception ex)
            {
                // Any exception from the fresh load is swallowed here and either surfaces in the
                // fallback warning or is replaced below.
                loadEx = ex;
            }

            // Fallback to cached data if fresh load failed
            if (!success)
            {
                // The fallback needs both the cached grid and its column names; if either is
                // missing, the load fails as a whole.
                if (session.CachedData != null && session.CachedColumnNames != null)
                {
                    // Shows the original error text first, then the note that cached data is being
                    // used.
                    string warning = (loadEx?.Message ?? string.Empty) + Environment.NewLine + Environment.NewLine + Messages.DataSourceFallbackUsed;
                    MessageBoxService.Show(warning, Controls.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    Data = session.CachedData;
                    ColumnNames = new ObservableCollection<string>(session.CachedColumnNames);
                    // Raised again explicitly, even though the setters above already raise.
                    RaisePropertyChanged(nameof(Data));
                    RaisePropertyChanged(nameof(ColumnNames));
                }
                else
                {
                    // Propagates to LoadSessionFromFile or OpenRecentSession, which show it as an
                    // open error.
                    throw new Exception(Messages.NoFallbackDataAvailable);
                }
            }

            // Restore mappings (columns might differ from previous data)
            if (session.PlaceholderMappings != null)
            {
                // Rebuilds the mappings as fresh copies of the saved ones, replacing both the
                // auto-built set and any set restored above. A saved SelectedColumn is kept even
                // if that name is no longer in ColumnNames.
                PlaceholderMappings = new ObservableCollection<PlaceholderMapping>(
                    session.PlaceholderMappings.Select(m => new PlaceholderMapping
                    {
                        PlaceholderTitle = m.PlaceholderTitle,
                        PlaceholderDescriptor = m.PlaceholderDescriptor,
                        SelectedColumn = m.SelectedColumn
                    })
                );
                RaisePropertyChanged(nameof(PlaceholderMappings));
            }


            // Load preview page
            PagedRows.Clear();
            // Shows the first page of whichever grid is now in Data, fresh or cached.
            LoadPage(0);
        }

        /// <summary>Handles RebuildDataFromDataSource for rebuild data from data source.</summary>
        private void RebuildDataFromDataSource(SmartImportDataSource dataSource, Format format)
        {
            // Dispatches on the runtime type. A null data source falls to default, because type
            // patterns never match null.
            switch (dataSource)
            {
                case FileDataSource file:
                    RebuildFromFile(file);
                    break;
                case DatabaseDataSource db:
                    RebuildFromDatabase(db, format);
                    break;
                default:
                    // Other subtypes, or null, end up here, which triggers the cached-data
                    // fallback.
                    throw new NotSupportedException("Unknown data source type.");
            }
        }

        /// <summary>Handles UpdateCachedData for update cached data.</summary>
        private void UpdateCachedData(SmartImportSession session)
        {
            // Clone makes a shallow copy of the array. The strings are shared, but later changes
            // to Data's cells do not affect the cache.
            if (Data != null)
                session.CachedData = (string[,])Data.Clone();
            if (ColumnNames != null)
                session.CachedColumnNames = ColumnNames.ToList();
        }
        private void RebuildFromFile(FileDataSource file)
        {
            // A fresh view model replaces LastFileImportViewModel, so a later save reads the
            // restored settings.
            LastFileImportViewModel = ViewModelSource.Create<DataImportViewModel>(() => new DataImportViewModel());
            var viewModel = LastFileImportViewModel;
            viewModel.SelectedDataSource = (int)file.FileType;
            viewModel.FileName = file.FilePath;
            // Reads _currentSession, so this method relies on LoadSmartImportSession having
            // assigned it first.
            viewModel.UpdateColumnNames(_currentSession.CachedColumnNames); // temporally default column names until they are read
                                                                            // Call the appropriate reading method based on the type
            switch (file.FileType)
            {
                case FileDBEnum.Excel:
                    viewModel.ReadFileData(viewModel.MessageBoxService);
                    break;
                case FileDBEnum.PDF:
                    var tables = viewModel.ReadPDFFile();   // returns List<List<List<string>>>
                    ApplyPdfTablesToViewModel(viewModel, tables, file.TableIndexes);
                    break;
                case FileDBEnum.Image:
                    viewModel.ProccessImageData();
                    break;
                case FileDBEnum.XML:
                    viewModel.ReadXMLFile(viewModel.MessageBoxService);
                    break;
                // File types with no case of their own are read as delimited text.
                case FileDBEnum.Text:
                default:
                    // A null delimiter in the session becomes -1.
                    viewModel.DelimiterIndex = file.Delimiter ?? -1;                 // delimiter index
                    viewModel.OtherDelimiter = file.OtherDelimiter;
                    viewModel.ReadDelimitedFile(viewModel.MessageBoxService);
                    break;
            }

            // An unreadable or empty source stops here, before any ranges are applied, which sends
            // the load to the cached-data fallback.
            if (viewModel.Data is null || viewModel.Data.Length == 0)
                throw new Exception(Messages.FailedToLoad);

            // Restore saved row & column ranges
            viewModel.FirstRow = file.FirstRow;
            // A null LastRow means "to the end" and takes the file's current row count, for
            // example 120 if the file now has 120 rows.
            viewModel.LastRow = file.LastRow ?? viewModel.Data.GetLength(0);
            viewModel.FirstColumn = file.FirstColumn;
            viewModel.LastColumn = file.LastColumn ?? viewModel.Data.GetLength(1);
            viewModel.PendingFirstRow = file.FirstRow;
            viewModel.PendingLastRow = file.LastRow ?? viewModel.Data.GetLength(0);
            // Converts the saved 1-based first column to a 0-based index for GetColumnName;
            // FirstColumn 1 becomes index 0.
            int startCol = file.FirstColumn - 1;
            viewModel.PendingFirstColumn = viewModel.GetColumnName(startCol);
            // With a saved LastColumn of 5, endCol is 5 and the pending last column is named from
            // index 4.
            int endCol = CalculateLastColumn(file, viewModel);
            viewModel.PendingLastColumn = viewModel.GetColumnName(endCol - 1);
            // Restore other shared properties
            viewModel.Copies = file.Copies;
            // The delimiter is set again after reading, so the view model keeps the saved values
            // for the processing below.
            viewModel.DelimiterIndex = file.Delimiter ?? -1;
            viewModel.OtherDelimiter = file.OtherDelimiter;
            viewModel.HeaderRowIndex = file.HeaderRow;
            if (file.HeaderRow.HasValue)
            {
                // With a header row, a saved LastRow of 10 becomes 11; a null LastRow still takes
                // the full row count.
                viewModel.LastRow = file.LastRow == null ? viewModel.Data.GetLength(0) : file.LastRow.Value + 1;
                viewModel.UseHeaderRow = true;
            }
            // Called only after every range and option is set; the result then goes through the
            // same processing as an interactive file import.
            viewModel.ImportPropertiesChanged(null, MessageBoxService);
            ProcessDataImportViewModel(viewModel);
        }

        /// <summary>
        /// Returns the saved last column when one exists, otherwise the column count minus one.
        /// </summary>
        private static int CalculateLastColumn(FileDataSource file, DataImportViewModel viewModel)
        {
            int endCol;
            if (file.LastColumn.HasValue)
            {
                endCol = file.LastColumn.Value;
            }
            else
            {
                endCol = viewModel.Data.GetLength(1) - 1;
            }

            return endCol;
        }

        /// <summary>Handles RebuildFromDatabase for rebuild from database.</summary>
        private void RebuildFromDatabase(DatabaseDataSource db, Format format)
        {
            // This constructor also takes the template format, unlike the interactive database
            // paths, which pass only the provider.
            databaseDataImportViewModel = ViewModelSource.Create<DatabaseDataImportViewModel>(() => new DatabaseDataImportViewModel(format, db.Provider));
            var viewModel = databaseDataImportViewModel;
            // For file-based databases, a missing file fails early with its path in the message.
            // An empty FilePath skips the check for server databases.
            if (!string.IsNullOrEmpty(db.FilePath) && !File.Exists(db.FilePath))
                throw new FileNotFoundException(string.Format(Messages.SourceFileNotFound, db.FilePath), db.FilePath);

            viewModel.DBProvider = db.Provider;
            viewModel.Server = db.Server;
            viewModel.Database = db.Database;
            viewModel.UserName = db.UserName;
            viewModel.Password = db.Password;
            viewModel.UseWindowsAuthentication = db.UseWindowsAuthentication;
            viewModel.FileName = db.FilePath;
            viewModel.SqlStatement = db.Query;
            // Runs the saved query against the restored connection settings.
            viewModel.LoadSQLData();
            // An empty result only shows an error; the rebuild stops only when Data is null.
            if(viewModel.HasNoData)
            {
                MessageBoxService?.Show(Messages.NoData, Controls.Resources.DataImportError, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            if (viewModel.Data is null)
        throw new Exception(Messages.FailedToLoad);
            // Column values are applied and processed before the row range, then the rows are
            // applied and processed again.
            viewModel.FirstColumnValue = db.FirstColumnValue;
            viewModel.LastColumnValue = db.LastColumnValue;
            viewModel.PendingFirstColumnValue = db.FirstColumnValue;
            viewModel.PendingLastColumnValue = db.LastColumnValue;
            viewModel.ImportPropertiesChanged(null);
            viewModel.PendingFirstRow = db.FirstRow;
            // A null LastRow takes every row the query now returns.
            viewModel.PendingLastRow = db.LastRow ?? viewModel.Data.GetLength(0);
            viewModel.FirstRow = viewModel.PendingFirstRow;
            viewModel.LastRow = viewModel.PendingLastRow;
            viewModel.Copies = db.Copies;
            viewModel.ImportPropertiesChanged(null);
            // Fills Data, ColumnNames, the first page and the mappings exactly as an interactive
            // database import does.
            ProcessDatabaseDataImportViewModel();
        }

        /// <summary>Opens the specified recent session file and loads its template and settings.</summary>
        public void OpenRecentSession(RecentFile file)
        {
            // A null entry is ignored, and loading errors are shown instead of thrown.
            if (file == null)
                return;
            try
            {
                LoadSmartImportSession(file.FullPath);
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(Messages.OpenFileError + " (" + ex.Message + ")");
            }
        }

        public static string GetOpenLabelsDirectory()
        {
            // Prefers the last used directory if it still exists, then the configured labels
            // folder, then the user's documents folder.
            if (!string.IsNullOrEmpty(AppManager.Instance.LastDirectory) && Directory.Exists(AppManager.Instance.LastDirectory))
                return AppManager.Instance.LastDirectory;
            if (!string.IsNullOrEmpty(Properties.Settings.Default.LabelsFolder))
                return Properties.Settings.Default.LabelsFolder;
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
        /// <summary>Opens a workflow project file and extracts the template placeholders.</summary>
        private (RecentFile, Project) OpenProject(string filename)
        {
            // Compared before anything is replaced, so it tells whether this call reopens the
            // template that is already selected.
            bool isSameTemplate = !string.IsNullOrEmpty(SelectedFileFullPath)
                 && string.Equals(SelectedFileFullPath, filename, StringComparison.OrdinalIgnoreCase);

            // FileLocked is passed to the file manager as a callback.
            Project project = _fileManager.OpenProject(filename, FileLocked);
            project.Name = filename;
            RecentFile file = new RecentFile(filename);
            // Placeholders always come from the project's first document.
            PlaceHolders = new ObservableCollection<PlaceholderData>(project.Documents.First().Placeholders);
            // Existing mappings survive only when the same template is reopened and mappings
            // already exist. Otherwise they are rebuilt against whatever ColumnNames currently
            // holds.
            if (!isSameTemplate || PlaceholderMappings == null || !PlaceholderMappings.Any())
            {
                BuildPlaceholderMappings();
            }
            // The selection properties are updated only after the project opened, so a failed open
            // leaves the previous template selected.
            AppManager.Instance.ProjectName = filename;
            SelectedFile = file.Name;
            SelectedFileFullPath = file.FullPath;
            return (file, project);
        }

        /// <summary>
        /// Adds the template to the recent list only if it opened; any error is shown as a message.
        /// </summary>
        private void PerformOpenProjectFile(string filename)
        {
            try
            {
                var (file, project) = OpenProject(filename);
                RecentFiles.Add(file);
                RecentFiles.Save();
                RefreshRecentLists();
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(Messages.OpenFileError + " (" + ex.Message + ")");
            }
        }

        /// <summary>Prompts the user to select a template (*.pwt) file and loads it.</summary>
        public void SelectTemplate()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                DefaultExt = ".pwt",
                FilterIndex = 3,
                Filter = "All files (*.*)|*.*|BrilaRix+ Workflow Template Files (*.pwt)|*.pwt",
                InitialDirectory = GetOpenLabelsDirectory()
            };

            if (openFileDialog.ShowDialog() == true)
            {
                string selectedFileName = openFileDialog.FileName;
                PerformOpenProjectFile(selectedFileName);

                // The last directory is updated even when opening failed, because
                // PerformOpenProjectFile does not rethrow.
                FileInfo selectedFileInfo = new FileInfo(selectedFileName);
                if (selectedFileInfo.Directory != null)
                {
                    AppManager.Instance.LastDirectory = selectedFileInfo.Directory.FullName;
                    openFileDialog.InitialDirectory = AppManager.Instance.LastDirectory;
                }
            }
        }

        /// <summary>Handles SelectRecentFile for select recent file.</summary>
        public void SelectRecentFile(RecentFile file)
        {
            if (file == null)
                return;

            // Goes through the same open, recent-list and error handling as picking a template in
            // the dialog.
            PerformOpenProjectFile(file.FullPath);
        }

        /// <summary>Handles SelectFileByName for select file by name.</summary>
        public void SelectFileByName(string name)
        {
            // Unlike SelectRecentFile, this call neither catches errors nor updates the recent
            // list.
            OpenProject(name);
        }

        /// <summary>Handles ClearItem for clear item.</summary>
        public void ClearItem(object item)
        {
            // Anything other than a RecentFile is ignored.
            if (item is RecentFile)
            {
                RecentFiles.Remove((RecentFile)item);
                RecentFiles.Save();
            }
        }

        /// <summary>Handles ClearList for clear list.</summary>
        public void ClearList(object item)
        {
            // The argument is only type-checked; the whole list is cleared, not just that entry.
            if (item is RecentFile)
            {
                RecentFiles.Clear();
                RecentFiles.Save();
            }
        }

        /// <summary>Handles PerformDataImport for perform data import.</summary>
        private void PerformDataImport(FileDBEnum fileDBType = FileDBEnum.Text)
        {
            // Clearing the database view model makes a later save record a file source.
            databaseDataImportViewModel = null;
            LastFileImportViewModel = ViewModelSource.Create<DataImportViewModel>(() => new DataImportViewModel()); //I need this instance as a POCO to call the UpdateColumnNames method for updating the columnNames list.
                                                                                                                    //That way I can also get the column headers when reading an excel spread sheet file.
            LastFileImportViewModel.SelectedDataSource = (int)fileDBType;
            var viewModel = LastFileImportViewModel;

            string viewTitle = Controls.Resources.Import;
            // The import dialog opens only if the chosen file produced data, so a cancelled
            // chooser or an unreadable file shows nothing more.
            viewModel.OpenFile(MessageBoxService);
            if (viewModel.Data is not null)
            {
                DataImportDialogService.ShowDialog(null, viewTitle, viewModel); //I need this instance
                if (viewModel.FinishClicked)
                {
                    ProcessDataImportViewModel(viewModel);
                }
            }
        }


        /// <summary>Handles PerformDataImportAccess for perform data import Access.</summary>
        private void PerformDataImportAccess()
        {
            // Assigned to the database field, so a later save records this Access import as a
            // database source.
            databaseDataImportViewModel = ViewModelSource.Create<DatabaseDataImportViewModel>(() => new DatabaseDataImportViewModel(DatabaseProvider.Access));
            string viewTitle = Controls.Resources.Import;
            databaseDataImportViewModel.OpenAccessFile(MessageBoxService);
            AccessDataImportDialogService.ShowDialog(null, viewTitle, databaseDataImportViewModel);
            // Only a finished dialog replaces the current grid.
            if (databaseDataImportViewModel.FinishClicked)
            {
                // Pass Data to DataImportGrid Data
                ProcessDatabaseDataImportViewModel();
            }
        }

        #region Data Import Processing

        /// <summary>Handles ProcessDataImportViewModel for Process data import view model.</summary>
        private void ProcessDataImportViewModel(DataImportViewModel viewModel)
        {
            //Before processing data we need to filter the data by header row excluding duplicated headers
            viewModel.FilterDataByHeaderRowNoStateChange();
            // With 100 rows by 6 columns, FirstRow 3, LastRow 50, FirstColumn 2 and LastColumn 9
            // give rows 2 to 49 and columns 1 to min(5, 8) = 5. That is 48 rows by 5 columns.
            int rowsMax = viewModel.Data.GetLength(0) - 1;
            int colsMax = viewModel.Data.GetLength(1) - 1;
            int startCol = Math.Max(0, viewModel.FirstColumn - 1);
            int endCol = Math.Min(colsMax, viewModel.LastColumn - 1);
            int startRow = Math.Max(0, viewModel.FirstRow - 1);
            int endRow = Math.Min(rowsMax, viewModel.LastRow - 1);

            int rows = endRow - startRow + 1;
            int cols = endCol - startCol + 1;

            var copySource = new string[rows, cols];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    copySource[r, c] = viewModel.Data[startRow + r, startCol + c];

            List<string> names;

            // Use the user-typed ColumnList when available.
            if (viewModel.ColumnList is not null && viewModel.ColumnList.Any())
            {
                // Takes the user-entered column names at the same offset and width as the cropped
                // columns.
                names = viewModel.ColumnList.Skip(startCol).Take(cols).ToList();
                Data = ApplyCopies(copySource, viewModel.Copies);
            }
            else
            {
                Data = ApplyCopies(copySource, viewModel.Copies);
                // Without user-entered names, the columns are named Column1, Column2 and so on, up
                // to the cropped width.
                names = Enumerable.Range(1, cols).Select(i => $"Column{i}").ToList();
            }

            ColumnNames = new ObservableCollection<string>(names);

            // Populate the first page for the mapping grid
            LoadPage(0);

            // Raised again because LoadPage may have run before bindings caught up with the new
            // array.
            RaisePropertyChanged(nameof(Data));

            ColumnNames = new ObservableCollection<string>(names);
            // Auto-initialize mappings from placeholders
            BuildPlaceholderMappings();

            // Keeps the in-memory session cache in step with the new grid when a session is
            // loaded.
            if (_currentSession != null)
                UpdateCachedData(_currentSession);
        }
        /// <summary>
        /// Handles ProcessDatabaseDataImportViewModel for process database data import view model.
        /// </summary>
        private void ProcessDatabaseDataImportViewModel()
        {
            // Runs first, so that Data below reflects the grid's current contents.
            databaseDataImportViewModel.GenerateLabelsData(databaseDataImportViewModel.DataImportGrid);
            string[,] rawData = databaseDataImportViewModel.Data;

            // Convert 1‑based ranges from DataImportViewModel to 0‑based indices
            int rowsMax = rawData.GetLength(0) - 1;
            int colsMax = rawData.GetLength(1) - 1;

            // Clamps the 1-based ranges to the grid; LastRow 500 on 200 rows gives endRow 199.
            int startRow = Math.Max(0, databaseDataImportViewModel.FirstRow - 1);
            int endRow = Math.Min(rowsMax, databaseDataImportViewModel.LastRow - 1);
            int startCol = Math.Max(0, databaseDataImportViewModel.FirstColumn - 1);
            int endCol = Math.Min(colsMax, databaseDataImportViewModel.LastColumn - 1);

            int rows = endRow - startRow + 1;
            int cols = endCol - startCol + 1;

            // Copy the visible subset of rows/columns
            string[,] filtered = new string[rows, cols];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    filtered[r, c] = rawData[startRow + r, startCol + c];

            // Apply copies replication
            Data = ApplyCopies(filtered, databaseDataImportViewModel.Copies);
            // Populate the first page for the mapping grid
            LoadPage(0);
            // Column names are assigned after the page loads but before the mappings are built,
            // using the same column window as the data.
            RaisePropertyChanged(nameof(PagedRows));
            // Column names from the visible fields
            ColumnNames = new ObservableCollection<string>(
                databaseDataImportViewModel.bckFields.Skip(startCol).Take(cols));
            //Auto-initialize mappings from placeholders
            BuildPlaceholderMappings();
        }

        private void ApplyPdfTablesToViewModel(DataImportViewModel viewModel, List<List<List<string>>> tables, List<int> tableIndexes)
        {
            // Missing tables, or no saved table indexes, count as no data and trigger the load
            // fallback.
            if (tables == null || tables.Count == 0 || tableIndexes == null || tableIndexes.Count == 0)
                throw new Exception(Messages.NoData);

            // Create TableItemViewModel instances from saved tables
            for (int i = 0; i < tables.Count; i++)
            {
                // Each table keeps its position as its index, so the saved TableIndexes select the
                // same positions again.
                var tableItem = new TableItemViewModel(i, tables[i]);
                tableItem.IsSelected = tableIndexes.Contains(i);
                viewModel.Tables.Add(tableItem);
            }

            // Convert the selected tables to the data array
            viewModel.Data = viewModel.ProccessTablesToData(viewModel.SelectedTables);
        }

        /// <summary>
        /// Refresh the recent lists
        /// This is necessary since RecentFiles is not bindable
        /// </summary>
        private void RefreshRecentLists()
        {
            // Raised by hand after in-place changes to RecentFiles, because these computed views
            // do not notify on their own.
            RaisePropertyChanged(nameof(RecentTemplates));
            RaisePropertyChanged(nameof(RecentConfigurations));
        }
        #endregion

        /// <summary>
        /// Any error while showing the message is swallowed, and the finally block sets read-only
        /// mode in every case.
        /// </summary>
        public void FileLocked()
        {
            try
            {
                MessageBoxService.Show(Messages.FileOpenedInAnotherInstance, "", MessageBoxButton.OK);

            }
            catch //when not visible
            {

            }
            finally
            {
                AppManager.Instance.ReadOnly = true;
            }
        }

        #region Private fields
        private SmartImportStep _currentStep;
        private string _selectedFile;
        private string _selectedFileFullPath;
        private string[,] _data;
        private int _currentPage;
        private Document _document;
        private ObservableCollection<PlaceholderData> _placeHolders;
        private RecentFilesList _recentFiles;
        /// <summary>
        /// Preview rows per page; TotalPages and LoadPage both use it.
        /// </summary>
        private const int PageSize = 20;
        private DataItem[,] _preparedData;
        private EditorState _editorState;
        private int _selectedDataSource;
        private ObservableCollection<string> _columnNames;
        /// <summary>
        /// Set by the database import paths and cleared by PerformDataImport; a non-null value
        /// makes a save record a database source.
        /// </summary>
        private DatabaseDataImportViewModel databaseDataImportViewModel;
        /// <summary>
        /// Set by every file import path and by RebuildFromFile; a file-source save reads its
        /// settings from here.
        /// </summary>
        private DataImportViewModel LastFileImportViewModel;
        /// <summary>
        /// Created up front so that LoadPage's Clear and the bindings work before the first import.
        /// </summary>
        ObservableCollection<string[]> _pagedRows = new ObservableCollection<string[]>();
        SmartImportDataSource _currentDataSource;
        private ObservableCollection<PlaceholderMapping> _placeholderMappings;

        #endregion
    }

    #endregion
}
