// Stand-in for SQL Server Compact (System.Data.SqlServerCe): hands the work on to SQLite through Mono.Data.Sqlite.
// Each execution builds an SQLite command from the SQL Server CE text (see SqlTranslator) and the parameters.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();
        private string commandText = "";
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public SqlCeCommand()
        {
            CommandTimeout = 0;
            CommandType = CommandType.Text;
            UpdatedRowSource = UpdateRowSource.Both;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection) : this()
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public override string CommandText
        {
            get { return commandText; }
            set { commandText = value ?? ""; }
        }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SqlCeParameterCollection Parameters
        {
            get { return parameters; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (SqlCeConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = (SqlCeTransaction)value; }
        }

        public override void Cancel()
        {
        }

        /// <summary>
        /// Prepare does nothing in this stub, unlike SQL Server Compact, which compiles the command
        /// on the data source; here each execution builds and translates a new SQLite command
        /// anyway.
        /// </summary>
        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            if (SqlTranslator.TryChangeConstraint(Open(), commandText))
                return 0;
            using (var command = ToSqlite())
                return command.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (var command = ToSqlite())
                return command.ExecuteScalar();
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlCeParameter();
        }

        // The SQLite reader is handed back as it is; it closes with its command.
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ToSqlite().ExecuteReader(behavior);
        }

        private SqliteConnection Open()
        {
            if (connection == null)
                throw new InvalidOperationException("The command has no connection.");
            return connection.Inner;
        }

        private SqliteCommand ToSqlite()
        {
            // Text is the only command type that runs in this stub; SQL Server Compact also
            // accepts TableDirect, which is rejected here.
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("Only text commands are handed on to SQLite.");
            var command = Open().CreateCommand();
            command.CommandText = SqlTranslator.Translate(commandText);
            command.CommandTimeout = CommandTimeout;
            if (transaction != null)
                command.Transaction = transaction.Inner;
            foreach (SqlCeParameter parameter in parameters)
                command.Parameters.Add(parameter.ToSqlite());
            return command;
        }
    }
}
