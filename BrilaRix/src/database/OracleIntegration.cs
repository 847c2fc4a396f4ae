/*
 * Runs Oracle queries through NHibernate with the managed Oracle driver, building a new session
 * factory on every call, and uses them to list tables and foreign-key column pairs. Raw rows come
 * back as object arrays, and their column names are left in Fields so values can be looked up by
 * alias.
 */
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Driver;
using NHibernate.Dialect;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model.DB;
using System.Data;


namespace BrilaRix.database
{
	class OracleIntegration
	{
		public string ConnectionString { get; set; }
		public List<string> Fields { get; set; } = new List<string>();

		public OracleIntegration(string connectionString)
		{
			this.ConnectionString = connectionString;
		}

		/// <summary>
		/// Errors are printed to the console and swallowed, and whatever rows were collected are
		/// returned, so an empty list also covers a failed connection or query.
		/// </summary>
		public IList<object[]> ExecuteOracleQuery(string sqlQuery)
		{
			IList<object[]> results = new List<object[]>();
			Fields.Clear();

			try
			{
				var configuration = new Configuration();
				configuration.SetProperty("use_sql_comments", "true");
				configuration.DataBaseIntegration(db =>
				{
					db.ConnectionString = this.ConnectionString;
					db.Driver<OracleManagedDataClientDriver>();
					db.Dialect<Oracle10gDialect>();
				});

				ISessionFactory sessionFactory = configuration.BuildSessionFactory();
				using (ISession session = sessionFactory.OpenSession())
				using (ITransaction transaction = session.BeginTransaction())
				{
					IQuery query = session.CreateSQLQuery(sqlQuery).SetResultTransformer(Transformers.AliasToEntityMap);
					IList<Hashtable> queryResults = query.List<Hashtable>();

					if (queryResults != null)
					{
						foreach (Hashtable queryResult in queryResults)
						{
							if (!Fields.Any())
							{
								Fields.AddRange(queryResult.Keys.Cast<string>());
							}

							object[] values = new object[queryResult.Values.Count];
							queryResult.Values.CopyTo(values, 0);

							results.Add(values);
						}
					}
					
					transaction.Commit();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}

			return results;
		}

		public IList<KeyColumnInfo> FetchOracleKeyColumns()
		{
			// Constraint type R marks referential constraints; joining the referenced constraint
			// and matching POSITION pairs the columns of a multi-column key one to one. TableName1
			// is the referencing table here.
			string sqlQuery = @"
			SELECT 
				FK.TABLE_NAME AS TableName1,
				FKC.COLUMN_NAME AS ColumnName1,
				PK.TABLE_NAME AS TableName2,
				PKC.COLUMN_NAME AS ColumnName2
			FROM ALL_CONSTRAINTS FK
			JOIN ALL_CONS_COLUMNS FKC
				ON FK.CONSTRAINT_NAME = FKC.CONSTRAINT_NAME
			JOIN ALL_CONSTRAINTS PK
				ON FK.R_CONSTRAINT_NAME = PK.CONSTRAINT_NAME
			JOIN ALL_CONS_COLUMNS PKC
				ON PK.CONSTRAINT_NAME = PKC.CONSTRAINT_NAME
				AND FKC.POSITION = PKC.POSITION
			WHERE FK.CONSTRAINT_TYPE = 'R'";

			// The Hashtable's value order is not the SELECT order, so each value is looked up
			// by its column alias in Fields.
			return ExecuteOracleQuery(sqlQuery).Select(arr => new KeyColumnInfo
			{
				TableName1 = FieldValue(arr, "TableName1"),
				ColumnName1 = FieldValue(arr, "ColumnName1"),
				TableName2 = FieldValue(arr, "TableName2"),
				ColumnName2 = FieldValue(arr, "ColumnName2")
			}).ToArray();
		}

		private string FieldValue(object[] row, string name)
		{
			// Oracle returns unquoted aliases in upper case, such as TABLENAME1, so the search
			// ignores case; an alias missing from Fields gives -1, and the indexing below throws.
			int index = Fields.FindIndex(f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase));
			return (string)row[index];
		}

		public List<string> LoadOracleTables()
		{
			var tableNames = new List<string>();
			// Each row has one concatenated column, OWNER.TABLE_NAME, which is read as table[0]
			// below and upper-cased.
			string sqlQuery = @"SELECT owner ||'.'|| table_name FROM all_tables";

			var tables = ExecuteOracleQuery(sqlQuery);
			foreach (var table in tables)
			{
				string tbl = table[0].ToString().Trim().ToUpper();
				tableNames.Add(tbl);
			}
			
			return tableNames;
		}
	}
}
