using BrilaRix.Model.Wizard;

namespace BrilaRix.Model
{
    public class DatabaseDataSource : SmartImportDataSource
    {
        public DatabaseProvider Provider { get; set; }  // User-selected database type
        public string Server { get; set; }  // Server name (if applicable)
        public string Database { get; set; }  // Database name (if applicable)
        public string UserName { get; set; }  // Username for authentication
        /// <summary>
        /// Held as plain text in this object, so anything that serializes or logs it carries the
        /// password too.
        /// </summary>
        public string Password { get; set; }  // Password for authentication
        public bool UseWindowsAuthentication { get; set; }  // Use Windows authentication (for SQL Server)
        public string FilePath { get; set; }  // File path for Access/Excel databases

        public string Query { get; set; }  // SQL query to retrieve data
        public int FirstRow { get; set; }  // Starting row for data
        /// <summary>
        /// A null LastRow reads all rows from FirstRow onward.
        /// </summary>
        public int? LastRow { get; set; }  // Ending row for data (null means all rows)
        public string FirstColumnValue { get; set; }  // Column containing values
        /// <summary>
        /// Columns are named by string here, unlike FileDataSource, which uses indexes.
        /// </summary>
        public string LastColumnValue { get; set; }  // Ending column for values (null means all columns)
    }
}
