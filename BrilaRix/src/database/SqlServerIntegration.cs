/*
 * Runs SQL Server queries through NHibernate's SqlClient driver and uses them to read foreign-key
 * column pairs and the list of databases. Each call builds a fresh session factory from
 * ConnectionString. It then either returns raw rows as object arrays, with their columns named in
 * Fields, or maps each data reader row with a caller's function.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Transform;
using BrilaRix.Model.DB;

namespace BrilaRix.database
{
	class SqlServerIntegration
	{

		public string ConnectionString { get; set; }
		public List<string> Fields { get; set; } = new List<string>();

		public SqlServerIntegration(string connectionString)
		{
			this.ConnectionString = connectionString;
		}

		/// <summary>
		/// Executes a particular query by opening a session with SqlClientDriver. Returns the rows, or the mapped objects when a mapping function is given
		/// </summary>
		/// <param name="sqlQuery">SQL Query</param>
		/// <param name="mapFunction">Optional function that maps each row of the data reader</param>
		/// <returns></returns>
		public IList<T> ExecuteSqlServerQuery<T>(string sqlQuery, Func<IDataReader, T> mapFunction = null)
		{
			// Unlike the Access and Oracle helpers, this method rethrows failures from the catch
			// below, so callers see the exception instead of an empty list.
			IList<T> results = new List<T>();
			Fields.Clear();

			try
			{
				var configuration = new Configuration();
				configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionString, this.ConnectionString);
				configuration.SetProperty(NHibernate.Cfg.Environment.Dialect, "NHibernate.Dialect.MsSql2012Dialect");
				configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionDriver, "NHibernate.Driver.SqlClientDriver");
				configuration.SetProperty(NHibernate.Cfg.Environment.UseSqlComments, "true");

				ISessionFactory sessionFactory = configuration.BuildSessionFactory();
				// Without a mapping function, T must be object[], because each Hashtable row's
				// values are cast from an object array; Fields then names them in the first row's
				// key order.
				if (mapFunction == null)
				{
					using (ISession session = sessionFactory.OpenSession())
					{
						IQuery query = session.CreateSQLQuery(sqlQuery).SetResultTransformer(Transformers.AliasToEntityMap);
						IList<Hashtable> queryResults = query.List<Hashtable>();

						foreach (Hashtable queryResult in queryResults)
						{
							if (!Fields.Any())
							{
								Fields.AddRange(queryResult.Keys.Cast<string>());
							}
							results.Add((T)(object)queryResult.Values.Cast<object>().ToArray());
						}
					}
				}
				else
				{
					using (ISession session = sessionFactory.OpenSession())
					using (System.Data.Common.DbCommand command = session.Connection.CreateCommand())
					{
						command.CommandText = sqlQuery;
						command.CommandType = CommandType.Text;
						session.Transaction?.Enlist(command);

						using (IDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								results.Add(mapFunction(reader));
							}
						}
					}
				}
			}
			catch (Exception)
			{
				throw;
			}

			return results;
		}

		public IList<KeyColumnInfo> FetchSqlServerKeyColumns()
		{
			// Joins each foreign-key constraint to the unique constraint it references and pairs
			// their columns by ORDINAL_POSITION, so a two-column key gives two rows, with
			// TableName1 as the referencing table. The mapping reads by ordinal, so the SELECT
			// order must be kept.
			string sqlQuery = @"
		SELECT 
			FK.TABLE_NAME AS TableName1, 
			CU.COLUMN_NAME AS ColumnName1, 
			PK.TABLE_NAME AS TableName2, 
			PT.COLUMN_NAME AS ColumnName2
		FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS RC
		JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS FK 
			ON RC.CONSTRAINT_NAME = FK.CONSTRAINT_NAME
		JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS PK 
			ON RC.UNIQUE_CONSTRAINT_NAME = PK.CONSTRAINT_NAME
		JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE CU 
			ON CU.CONSTRAINT_NAME = FK.CONSTRAINT_NAME
		JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE PT 
			ON PT.CONSTRAINT_NAME = PK.CONSTRAINT_NAME
			AND PT.ORDINAL_POSITION = CU.ORDINAL_POSITION
		WHERE FK.CONSTRAINT_TYPE = 'FOREIGN KEY'";

			var tableNames = new List<string>();
			var keyColumns = ExecuteSqlServerQuery(sqlQuery, reader =>
			{
				return new KeyColumnInfo
				{
					TableName1 = reader.GetString(0),
					ColumnName1 = reader.GetString(1),
					TableName2 = reader.GetString(2),
					ColumnName2 = reader.GetString(3)
				};
			});
			return keyColumns;
		}


		public List<string> ListSqlServerDatabases()
		{
			var databasesList = new List<string>();

			string sqlQuery = @"SELECT Name 
                                            FROM sys.databases;";

			// The unmapped path returns each row as an object array whose only entry is the
			// database name.
			var rows = ExecuteSqlServerQuery<object[]>(sqlQuery);

			foreach (var row in rows)
			{
				databasesList.Add((string)row[0]);
			}
			return databasesList;
		}
	}
}
