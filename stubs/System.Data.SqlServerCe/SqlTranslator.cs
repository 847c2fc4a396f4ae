// Stand-in for SQL Server Compact (System.Data.SqlServerCe): hands the work on to SQLite through Mono.Data.Sqlite.
// Rewrites the SQL Server CE syntax that NHibernate's MsSqlCe40Dialect and the project send into SQLite's:
// identity columns, @@IDENTITY, GETDATE(), TOP and OFFSET/FETCH paging, INFORMATION_SCHEMA views, and
// foreign key constraints added or dropped by ALTER TABLE (SQLite rebuilds the table for these).
// The SQL Server stand-in (stubs/SqlServer) shares this file for what MsSql2012Dialect sends besides:
// SCOPE_IDENTITY(), nvarchar(max) and varbinary(max), the schema export's "if exists" guards, and
// the catalogue of CLR assemblies and user-defined types (sys.assemblies, sys.assembly_types,
// sys.types) that SqlClient reads for its data types.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class SqlTranslator
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        private const string Name = @"(?:\[[^\]]+\]|""[^""]+""|\w+)";
        private const string Count = @"(?:@\w+|\d+)";

        private static readonly Regex Identity = new Regex(
            @"(?<column>" + Name + @")\s+(?:int|bigint|smallint|tinyint)\s+identity(?:\s*\(\s*\d+\s*,\s*\d+\s*\))?\s+not\s+null", Options);
        private static readonly Regex AtAtIdentity = new Regex(@"@@identity\b|\bscope_identity\s*\(\s*\)", Options);
        private static readonly Regex MaxLength = new Regex(@"\b(?<type>n?varchar|varbinary)\s*\(\s*max\s*\)", Options);
        private static readonly Regex IfExists = new Regex(
            @"^\s*if\s+exists\s*\(\s*select\s.+?\s+from\s+(?:\w+\.)?(?:sys\.objects|sysobjects)\s+where\s+(?<condition>.+?)\)\s*(?<statement>(?:alter|drop)\s.+)$", Options | RegexOptions.Singleline);
        private static readonly Regex TypeCatalogue = new Regex(@"\bsys\.(?<view>assemblies|assembly_types|types)\b", Options);
        private static readonly Regex AssemblyProperty = new Regex(@"\bassemblyproperty\s*\([^()]*\)", Options);
        private static readonly Regex ObjectId = new Regex(@"object_id\s*\(\s*N?'(?<name>[^']+)'\s*\)", Options);
        private static readonly Regex GetDate = new Regex(@"\bgetdate\s*\(\s*\)", Options);
        private static readonly Regex Top = new Regex(
            @"^(?<head>\s*select\s+(?:distinct\s+)?)top\s*(?:\(\s*(?<count>" + Count + @")\s*\)|(?<count>" + Count + @"))\s+", Options);
        private static readonly Regex OffsetFetch = new Regex(
            @"\boffset\s+(?<offset>" + Count + @")\s+rows?(?:\s+fetch\s+(?:next|first)\s+(?<count>" + Count + @")\s+rows?\s+only)?", Options);
        private static readonly Regex Tables = new Regex(@"\binformation_schema\.tables\b", Options);
        private static readonly Regex Columns = new Regex(@"\binformation_schema\.columns\b", Options);
        private static readonly Regex AddForeignKey = new Regex(
            @"^\s*alter\s+table\s+(?<table>" + Name + @")\s+add\s+(?<constraint>constraint\s+(?<name>" + Name + @")\s+foreign\s+key\s*\([^)]*\)\s*references\s+" + Name + @"(?:\s*\([^)]*\))?)\s*;?\s*$", Options);
        private static readonly Regex DropConstraint = new Regex(
            @"^\s*alter\s+table\s+(?<table>" + Name + @")\s+drop\s+constraint\s+(?<name>" + Name + @")\s*;?\s*$", Options);
        private static readonly Regex ForeignKeyClause = new Regex(
            @"constraint\s+(?<name>" + Name + @")\s+foreign\s+key\s*\(\s*(?<column>" + Name + @")[^)]*\)\s*references\s+(?<table>" + Name + ")", Options);
        private static readonly Regex CreateTableHead = new Regex(
            @"^\s*create\s+table\s+" + Name + @"\s*\(", Options);

        // Only columns that are never NULL, so a reader can tell their types from the values.
        private const string TablesView =
            "(SELECT name AS TABLE_NAME, 'TABLE' AS TABLE_TYPE"
            + " FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%')";
        private const string ColumnsView =
            "(SELECT m.name AS TABLE_NAME, c.name AS COLUMN_NAME, c.cid + 1 AS ORDINAL_POSITION,"
            + " CASE c.\"notnull\" WHEN 0 THEN 'YES' ELSE 'NO' END AS IS_NULLABLE, c.type AS DATA_TYPE"
            + " FROM sqlite_master m JOIN pragma_table_info(m.name) c"
            + " WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite_%')";

        // SQLite holds no CLR assemblies and no user-defined types, so their catalogue is empty.
        private static readonly Dictionary<string, string> TypeCatalogueViews = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "assemblies", "(SELECT NULL AS name, NULL AS assembly_id LIMIT 0)" },
            { "assembly_types", "(SELECT NULL AS assembly_id, NULL AS assembly_class, NULL AS is_nullable, NULL AS is_fixed_length, NULL AS max_length LIMIT 0)" },
            { "types", "(SELECT NULL AS name, NULL AS is_nullable, NULL AS max_length, NULL AS is_table_type LIMIT 0)" }
        };

        public static string Translate(string sql)
        {
            sql = TranslateIdentity(sql);
            sql = AtAtIdentity.Replace(sql, "last_insert_rowid()");
            sql = GetDate.Replace(sql, "datetime('now', 'localtime')");
            sql = MaxLength.Replace(sql, "${type}");
            sql = TypeCatalogue.Replace(sql, m => TypeCatalogueViews[m.Groups["view"].Value]);
            sql = AssemblyProperty.Replace(sql, "NULL");
            sql = Tables.Replace(sql, TablesView);
            sql = Columns.Replace(sql, ColumnsView);
            sql = OffsetFetch.Replace(sql, m => m.Groups["count"].Success
                ? "LIMIT " + m.Groups["count"].Value + " OFFSET " + m.Groups["offset"].Value
                : "LIMIT -1 OFFSET " + m.Groups["offset"].Value);
            var top = Top.Match(sql);
            if (top.Success)
                sql = top.Groups["head"].Value + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups["count"].Value;
            return sql;
        }

        // "Id INT IDENTITY NOT NULL, ..., primary key (Id)" becomes SQLite's auto-increment key
        // "Id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ...".
        private static string TranslateIdentity(string sql)
        {
            var match = Identity.Match(sql);
            if (!match.Success)
                return sql;
            var column = match.Groups["column"].Value;
            sql = sql.Substring(0, match.Index) + column + " INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"
                + sql.Substring(match.Index + match.Length);
            var primaryKey = new Regex(@",\s*primary\s+key\s*\(\s*" + Regex.Escape(column) + @"\s*\)", Options);
            return primaryKey.Replace(sql, "", 1);
        }

        // The schema export's guard "if exists (select … from sys.objects or sysobjects where …
        // object_id(N'<name>') [… object_id(N'<table>')] …) <statement>" looks the table, or the
        // constraint of the table, up in SQLite's catalogue: the statement when it exists, else null.
        // Other SQL comes back as it is.
        public static string Guard(SqliteConnection connection, string sql)
        {
            var guard = IfExists.Match(sql);
            if (!guard.Success)
                return sql;
            var names = ObjectId.Matches(guard.Groups["condition"].Value);
            var name = names[0].Groups["name"].Value;
            var create = TableText(connection, Unquote(names[names.Count - 1].Groups["name"].Value));
            var exists = create != null && (names.Count == 1 || Regex.IsMatch(create, ConstraintPattern(name), Options));
            return exists ? guard.Groups["statement"].Value : null;
        }

        // SQLite cannot add or drop a constraint of an existing table, so the table is built again
        // from its stored CREATE TABLE text with the constraint clause added or removed.
        public static bool TryChangeConstraint(SqliteConnection connection, string sql)
        {
            var add = AddForeignKey.Match(sql);
            if (add.Success)
            {
                var table = Unquote(add.Groups["table"].Value);
                var create = CreateText(connection, table);
                if (Regex.IsMatch(create, ConstraintPattern(add.Groups["name"].Value), Options))
                    throw new InvalidOperationException("The constraint " + Unquote(add.Groups["name"].Value) + " already exists on table " + table + ".");
                var end = create.LastIndexOf(')');
                Rebuild(connection, table, create.Substring(0, end) + ", " + add.Groups["constraint"].Value + create.Substring(end));
                return true;
            }
            var drop = DropConstraint.Match(sql);
            if (drop.Success)
            {
                var table = Unquote(drop.Groups["table"].Value);
                var name = Unquote(drop.Groups["name"].Value);
                var create = CreateText(connection, table);
                var clause = new Regex(@",\s*" + ConstraintPattern(name) + @"\s+(?:foreign\s+key\s*\([^)]*\)\s*references\s+" + Name + @"(?:\s*\([^)]*\))?|unique\s*\([^)]*\))", Options);
                if (!clause.IsMatch(create))
                    throw new InvalidOperationException("The constraint " + name + " does not exist on table " + table + ".");
                Rebuild(connection, table, clause.Replace(create, "", 1));
                return true;
            }
            return false;
        }

        // SQLite names foreign keys FK_<table>_<n>; the names given by ADD CONSTRAINT are read back
        // from the table's CREATE TABLE text, matched by their first column and referenced table.
        public static void NameForeignKeys(SqliteConnection connection, DataTable keys)
        {
            foreach (DataRow row in keys.Rows)
            {
                var create = CreateText(connection, Convert.ToString(row["TABLE_NAME"]));
                foreach (Match clause in ForeignKeyClause.Matches(create))
                {
                    if (string.Equals(Unquote(clause.Groups["column"].Value), Convert.ToString(row["FKEY_FROM_COLUMN"]), StringComparison.OrdinalIgnoreCase)
                        && string.Equals(Unquote(clause.Groups["table"].Value), Convert.ToString(row["FKEY_TO_TABLE"]), StringComparison.OrdinalIgnoreCase))
                        row["CONSTRAINT_NAME"] = Unquote(clause.Groups["name"].Value);
                }
            }
        }

        private static string ConstraintPattern(string name)
        {
            name = Regex.Escape(Unquote(name));
            return @"constraint\s+(?:\[" + name + @"\]|""" + name + @"""|" + name + @"\b)";
        }

        private static string CreateText(SqliteConnection connection, string table)
        {
            var create = TableText(connection, table);
            if (create == null)
                throw new InvalidOperationException("The table " + table + " does not exist.");
            return create;
        }

        private static string TableText(SqliteConnection connection, string table)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @name COLLATE NOCASE";
                command.Parameters.Add(new SqliteParameter("@name", table));
                return command.ExecuteScalar() as string;
            }
        }

        private static void Rebuild(SqliteConnection connection, string table, string create)
        {
            var temporary = "sqlce_rebuild_" + table;
            var indexes = new List<string>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT sql FROM sqlite_master WHERE type = 'index' AND tbl_name = @name COLLATE NOCASE AND sql IS NOT NULL";
                command.Parameters.Add(new SqliteParameter("@name", table));
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        indexes.Add(reader.GetString(0));
            }
            var steps = new List<string>();
            steps.Add("SAVEPOINT sqlce_rebuild");
            steps.Add(CreateTableHead.Replace(create, "CREATE TABLE [" + temporary + "] (", 1));
            steps.Add("INSERT INTO [" + temporary + "] SELECT * FROM [" + table + "]");
            steps.Add("DROP TABLE [" + table + "]");
            steps.Add("ALTER TABLE [" + temporary + "] RENAME TO [" + table + "]");
            steps.AddRange(indexes);
            steps.Add("RELEASE sqlce_rebuild");
            using (var command = connection.CreateCommand())
            {
                try
                {
                    foreach (var step in steps)
                    {
                        command.CommandText = step;
                        command.ExecuteNonQuery();
                    }
                }
                catch
                {
                    command.CommandText = "ROLLBACK TO sqlce_rebuild";
                    command.ExecuteNonQuery();
                    command.CommandText = "RELEASE sqlce_rebuild";
                    command.ExecuteNonQuery();
                    throw;
                }
            }
        }

        private static string Unquote(string name)
        {
            return name.Trim('[', ']', '"');
        }
    }
}
