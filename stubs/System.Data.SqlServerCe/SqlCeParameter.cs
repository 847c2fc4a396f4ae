// Stand-in for SQL Server Compact (System.Data.SqlServerCe): hands the work on to SQLite through Mono.Data.Sqlite.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeParameter : DbParameter
    {
        private DbType dbType = DbType.String;
        private SqlDbType sqlDbType = SqlDbType.NVarChar;
        private string parameterName = "";
        private string sourceColumn = "";

        public SqlCeParameter()
        {
            Direction = ParameterDirection.Input;
            SourceVersion = DataRowVersion.Current;
        }

        public override DbType DbType
        {
            get { return dbType; }
            set
            {
                dbType = value;
                sqlDbType = ToSqlDbType(value);
            }
        }

        // NHibernate's SqlServerCeDriver (and the project's SqlServerCe40Driver) set Image for
        // binary and NText for long strings; SQLite stores both by the value's own type.
        public SqlDbType SqlDbType
        {
            get { return sqlDbType; }
            set
            {
                sqlDbType = value;
                dbType = ToDbType(value);
            }
        }

        public override ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value ?? ""; }
        }

        public override int Size { get; set; }

        public override string SourceColumn
        {
            get { return sourceColumn; }
            set { sourceColumn = value ?? ""; }
        }

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
        }

        /// <summary>
        /// Only the name, DbType, direction and value reach SQLite, so Size, IsNullable and the
        /// source settings do nothing in this stub, unlike SQL Server Compact, where Size gives the
        /// maximum length of the parameter's data.
        /// </summary>
        internal SqliteParameter ToSqlite()
        {
            var name = parameterName.Length == 0 || parameterName[0] == '@' ? parameterName : "@" + parameterName;
            var parameter = new SqliteParameter(name, dbType);
            parameter.Direction = Direction;
            parameter.Value = Value ?? DBNull.Value;
            return parameter;
        }

        private static DbType ToDbType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt: return DbType.Int64;
                case SqlDbType.Binary:
                case SqlDbType.Image:
                case SqlDbType.VarBinary:
                case SqlDbType.Timestamp: return DbType.Binary;
                case SqlDbType.Bit: return DbType.Boolean;
                case SqlDbType.DateTime: return DbType.DateTime;
                case SqlDbType.Decimal:
                case SqlDbType.Money: return DbType.Decimal;
                case SqlDbType.Float: return DbType.Double;
                case SqlDbType.Int: return DbType.Int32;
                case SqlDbType.Real: return DbType.Single;
                case SqlDbType.SmallInt: return DbType.Int16;
                case SqlDbType.TinyInt: return DbType.Byte;
                case SqlDbType.UniqueIdentifier: return DbType.Guid;
                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar: return DbType.String;
                default: throw new ArgumentException("SQL Server Compact has no type " + type + ".");
            }
        }

        private static SqlDbType ToSqlDbType(DbType type)
        {
            switch (type)
            {
                case DbType.Int64: return SqlDbType.BigInt;
                case DbType.Binary: return SqlDbType.VarBinary;
                case DbType.Boolean: return SqlDbType.Bit;
                case DbType.Date:
                case DbType.DateTime:
                case DbType.DateTime2: return SqlDbType.DateTime;
                case DbType.Currency:
                case DbType.Decimal: return SqlDbType.Decimal;
                case DbType.Double: return SqlDbType.Float;
                case DbType.Int32: return SqlDbType.Int;
                case DbType.Single: return SqlDbType.Real;
                case DbType.Int16: return SqlDbType.SmallInt;
                case DbType.Byte: return SqlDbType.TinyInt;
                case DbType.Guid: return SqlDbType.UniqueIdentifier;
                case DbType.AnsiStringFixedLength:
                case DbType.StringFixedLength: return SqlDbType.NChar;
                default: return SqlDbType.NVarChar;
            }
        }
    }
}
