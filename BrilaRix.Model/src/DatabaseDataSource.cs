using System;
using System.Security.Cryptography;
using System.Text;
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
        /// Held as plain text in this object; a session file stores it only as ProtectedPassword.
        /// A file written before that still has it in plain text, and it is read from there.
        /// </summary>
        public string Password { get; set; }  // Password for authentication
        public bool ShouldSerializePassword() => false;
        /// <summary>
        /// The password encrypted for the current Windows user, as the session file stores it.
        /// </summary>
        public string ProtectedPassword
        {
            get => Password == null ? null : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), null, DataProtectionScope.CurrentUser));
            set => Password = value == null ? null : Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser));
        }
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
