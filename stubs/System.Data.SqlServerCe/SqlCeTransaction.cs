// Stand-in for SQL Server Compact (System.Data.SqlServerCe): hands the work on to SQLite through Mono.Data.Sqlite.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection connection;
        private readonly IsolationLevel isolationLevel;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner, IsolationLevel isolationLevel)
        {
            this.connection = connection;
            this.isolationLevel = isolationLevel;
            Inner = inner;
        }

        internal SqliteTransaction Inner { get; private set; }

        public override IsolationLevel IsolationLevel
        {
            get { return isolationLevel; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
        }

        /// <summary>
        /// Only the parameterless Commit is offered; SQL Server Compact's SqlCeTransaction also has
        /// Commit(CommitMode) for deferred or immediate flushing.
        /// </summary>
        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
