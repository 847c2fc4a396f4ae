// Stand-in for SQL Server Compact (System.Data.SqlServerCe): hands the work on to SQLite through Mono.Data.Sqlite.
// A .sdf file named by "Data Source" is an SQLite database file; it is created when first opened.
// SQL Server CE lets one connection write while another's transaction is open; SQLite locks the
// whole file. So the open connections to one file in this process share one SQLite connection: a
// transaction begun while another is open nests in it, and all are written when the last commits.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private static readonly Dictionary<string, KeyValuePair<SqliteConnection, int>> Shared = new Dictionary<string, KeyValuePair<SqliteConnection, int>>();
        private string connectionString = "";
        private SqliteConnection inner;
        private string path;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner
        {
            get
            {
                if (inner == null)
                    throw new InvalidOperationException("The connection is not open.");
                return inner;
            }
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                if (State != ConnectionState.Closed)
                    throw new InvalidOperationException("The connection string cannot be changed while the connection is open.");
                connectionString = value ?? "";
            }
        }

        public override string Database
        {
            get { return ""; }
        }

        public override string DataSource
        {
            get { return FilePath(connectionString); }
        }

        public override string ServerVersion
        {
            get { return Inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return inner == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        public override void Open()
        {
            if (inner != null)
                throw new InvalidOperationException("The connection is already open.");
            path = FilePath(connectionString);
            lock (Shared)
            {
                KeyValuePair<SqliteConnection, int> entry;
                if (!Shared.TryGetValue(path, out entry))
                {
                    var builder = new SqliteConnectionStringBuilder();
                    builder.DataSource = path;
                    builder.Version = 3;
                    entry = new KeyValuePair<SqliteConnection, int>(new SqliteConnection(builder.ConnectionString), 0);
                    entry.Key.Open();
                }
                Shared[path] = new KeyValuePair<SqliteConnection, int>(entry.Key, entry.Value + 1);
                inner = entry.Key;
            }
        }

        // The shared SQLite connection closes with the last connection to its file.
        public override void Close()
        {
            if (inner == null)
                return;
            lock (Shared)
            {
                var entry = Shared[path];
                if (entry.Value == 1)
                {
                    Shared.Remove(path);
                    entry.Key.Dispose();
                }
                else
                    Shared[path] = new KeyValuePair<SqliteConnection, int>(entry.Key, entry.Value - 1);
                inner = null;
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("SQL Server Compact has one database per file.");
        }

        public override DataTable GetSchema()
        {
            return Inner.GetSchema();
        }

        public override DataTable GetSchema(string collectionName)
        {
            return Inner.GetSchema(collectionName);
        }

        // NHibernate's MsSqlCeDataBaseSchema passes table names qualified and quoted by the dialect
        // ("Format" or main.Format); SQLite matches restrictions on the bare names.
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            var bare = restrictionValues == null ? null : Array.ConvertAll(restrictionValues, BareName);
            var schema = Inner.GetSchema(collectionName, bare);
            if (string.Equals(collectionName, "ForeignKeys", StringComparison.OrdinalIgnoreCase))
                SqlTranslator.NameForeignKeys(Inner, schema);
            return schema;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            var level = isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel;
            return new SqlCeTransaction(this, Inner.BeginTransaction(), level);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand(null, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        private static string BareName(string name)
        {
            if (name == null)
                return null;
            return name.Substring(name.LastIndexOf('.') + 1).Trim('[', ']', '"');
        }

        // The file named by "Data Source" (or "DataSource"), with |DataDirectory| expanded and
        // backslashes turned into this system's directory separator.
        private static string FilePath(string connectionString)
        {
            var builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object value;
            if (!builder.TryGetValue("Data Source", out value) && !builder.TryGetValue("DataSource", out value))
                throw new ArgumentException("The connection string has no Data Source.");
            var path = Convert.ToString(value);
            const string dataDirectory = "|DataDirectory|";
            if (path.StartsWith(dataDirectory, StringComparison.OrdinalIgnoreCase))
            {
                var directory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(directory))
                    directory = AppDomain.CurrentDomain.BaseDirectory;
                path = directory.TrimEnd('\\', '/') + Path.DirectorySeparatorChar
                    + path.Substring(dataDirectory.Length).TrimStart('\\', '/');
            }
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            return Path.GetFullPath(path);
        }
    }
}
