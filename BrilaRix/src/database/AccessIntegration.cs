/*
 * Reads an Access database through NHibernate over ODBC and works out how its tables relate.
 * Queries share one lazily built session factory. They return either raw rows as object arrays,
 * with the column names left in Fields, or rows mapped by a caller's function.
 * FetchAccessKeyColumns first tries the database's own relationship table. When its probe yields
 * no rows, it runs six naming heuristics that read column lists over separate ODBC connections on
 * FileName, and then keeps one relationship per table pair.
 */
using Simplexcel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Mvvm;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Driver;
using NHibernate.Dialect;
using NHibernate.Transform;
using System.Collections.ObjectModel;
using Humanizer;
using BrilaRix.Model.DB;
using System.Text;

namespace BrilaRix.database
{
	class AccessIntegration
	{
		/// <summary>
		/// Built on the first GetSessionFactory call and then reused, so the ConnectionString in
		/// force at that moment is the one every later query uses.
		/// </summary>
		private ISessionFactory _sessionFactory;
		public string ConnectionString { get; set; }
		public string FileName { get; set; }
		/// <summary>
		/// Holds the column names of the last unmapped query; it is cleared at the start of every
		/// query, so a mapped query leaves it empty.
		/// </summary>
		public List<string> Fields { get; set; } = new List<string>();

		public AccessIntegration(string connectionString, string fileName)
		{
			this.ConnectionString = connectionString;
			this.FileName = fileName;
		}

		/// <summary>
		/// With no mapFunction, T must be object[], because each row is cast from an object array;
		/// with one, rows come from a plain command on the session's connection and the function
		/// reads each row by ordinal. Any exception is written to the console, and the rows
		/// gathered so far are returned, so an empty list can mean no rows or a failed query.
		/// </summary>
		public IList<T> ExecuteAccessQuery<T>(string sqlQuery, IMessageBoxService messageBoxService, Func<IDataReader, T> mapFunction = null)
		{
			IList<T> results = new List<T>();
			Fields.Clear();
			try
			{
				if (mapFunction == null)
				{
					using (ISession session = GetSessionFactory().OpenSession())
					{
						using (ITransaction transaction = session.BeginTransaction())
						{
							IQuery query = session.CreateSQLQuery(sqlQuery).SetResultTransformer(Transformers.AliasToEntityMap);
							query.List<Hashtable>();

							foreach (Hashtable queryResult in query.List<Hashtable>())
							{
								if (!Fields.Any())
								{
									// Keys come from the first row only; within one Hashtable,
									// Keys and Values enumerate in the same order, so Fields[i]
									// names value i of that row.
									Fields.AddRange(queryResult.Keys.Cast<string>());
								}
								results.Add((T)(object)queryResult.Values.Cast<object>().ToArray());
							}
							transaction.Commit();
						}
					}
				}
				else
				{
					using (ISession session = GetSessionFactory().OpenSession())
					{
						using (IDbCommand command = session.Connection.CreateCommand())
						{
							command.CommandText = sqlQuery;
							command.CommandType = CommandType.Text;
							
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
			}
			catch (Exception e)
			{
				Console.WriteLine("Error executing query: " + e.Message);
			}
			return results;
		}

		public ISessionFactory GetSessionFactory()
		{
			// The configuration gets only a connection string, the ODBC driver and the generic
			// dialect, with no entity mappings, which is enough for the raw SQL queries above.
			if (_sessionFactory == null)
			{
				var configuration = new Configuration();
				var _connectionString = ConnectionString;
				configuration.DataBaseIntegration(db =>
				{
					db.ConnectionString = _connectionString;
					db.Driver<OdbcDriver>();
					db.Dialect<GenericDialect>();
				});
				_sessionFactory = configuration.BuildSessionFactory();
			}
			return _sessionFactory;
		}


		/// <summary>
		/// Fetches the key columns of the selected tables
		/// </summary>
		/// <param name="selectedTables"></param>
		/// <returns></returns>
		public IList<KeyColumnInfo> FetchAccessKeyColumns(ObservableCollection<string> selectedTables, IMessageBoxService messageBoxService)
		{
			
			// Used as a probe: if reading it returns no rows, including when the read fails and
			// the error is swallowed, relationships are inferred from names instead.
			string sqlQuery = @"SELECT * FROM MSysObjects";

			var results = ExecuteAccessQuery<object[]>(sqlQuery, messageBoxService, null);

			if (results.Count > 0)
			{
				string sqlQuery2 = @"
		SELECT 
		R.szReferencedObject AS TableName1,
		R.szReferencedColumn AS ColumnName1,
		R.szObject AS TableName2,
		R.szColumn AS ColumnName2
		FROM MSysRelationships R";

				// Values are read by ordinal, so the SELECT order above must stay as written; a
				// null value makes GetString throw, which ExecuteAccessQuery catches, ending the
				// list early.
				return ExecuteAccessQuery<KeyColumnInfo>(sqlQuery2, messageBoxService, (reader) => new KeyColumnInfo
				{
					TableName1 = reader.GetString(0),
					ColumnName1 = reader.GetString(1),
					TableName2 = reader.GetString(2),
					ColumnName2 = reader.GetString(3)
				});
			}
			else
			{
				List<KeyColumnInfo> keyColumnsList = new List<KeyColumnInfo>();

				// The order of these calls sets precedence, because the loop below keeps only the
				// first relationship seen for each table pair.
				keyColumnsList.AddRange(InferKeyColumns_Access(selectedTables));
				keyColumnsList.AddRange(InferKeyColumns_TransactSQL(selectedTables));
				keyColumnsList.AddRange(InferKeyColumns_PostgreSQL(selectedTables));
				keyColumnsList.AddRange(InferKeyColumns_Legacy(selectedTables));
				keyColumnsList.AddRange(InferKeyColumns_LegacySingularized(selectedTables));
				keyColumnsList.AddRange(InferKeyColumns_DirectMatch(selectedTables));

				HashSet<(string, string)> seenPairs = new HashSet<(string, string)>();
				List<KeyColumnInfo> keyColumns_Auto = new List<KeyColumnInfo>();

				foreach (var key in keyColumnsList)
				{
					// Putting the pair in name order makes (Orders, Customers) and (Customers,
					// Orders) both become (Customers, Orders); a second link between the same two
					// tables, even on another column, is dropped.
					var normalized = string.Compare(key.TableName1, key.TableName2, StringComparison.OrdinalIgnoreCase) < 0
						? (key.TableName1, key.TableName2)
						: (key.TableName2, key.TableName1);

					if (!seenPairs.Contains(normalized))
					{
						seenPairs.Add(normalized);
						keyColumns_Auto.Add(key);
					}
				}

				return keyColumns_Auto;

			}
		}


		/// <summary>
		/// Opens a fresh ODBC connection per call and reads the Columns schema restricted by table
		/// name alone, returning the names in schema row order.
		/// </summary>
		private IList<string> GetTableColumnNames(string tableName, string connectionString)
		{
			List<string> resultList = new List<string>();
			using (var dbConnection = new System.Data.Odbc.OdbcConnection(connectionString))
			{
				dbConnection.Open();
				var schema = dbConnection.GetSchema("Columns", new string[] { null, null, tableName, null });
				foreach (DataRow row in schema.Rows)
				{
					resultList.Add(row["COLUMN_NAME"].ToString());
				}
			}
			return resultList;
		}

		/// <summary>
		/// Matches singular "…Id" columns to a plural table that has an Id column. For example, in
		/// Orders, CustomerId loses "Id" to give Customer, which Pluralize turns into Customers; if
		/// Customers is selected and has an Id column, Customers.Id is linked to Orders.CustomerId.
		/// A column named just "Id" fails the length check, and links from a table to itself are
		/// skipped.
		/// </summary>
		public IList<KeyColumnInfo> InferKeyColumns_Access(ObservableCollection<string> tableNames)
		{
			var resultList = new List<KeyColumnInfo>();

			// Cache column names for each table using a cleaner approach
			Dictionary<string, IList<string>> tableColumnsCache = tableNames.ToDictionary(
				table => table,
				table => GetTableColumnNames(table, $"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={FileName};"),
				StringComparer.OrdinalIgnoreCase);

			// Each table's columns were fetched once into the cache above; the cache ignores case,
			// so two selected names differing only by case make ToDictionary throw before this
			// loop runs.
			foreach (string table in tableNames)
			{
				IList<string> columns = tableColumnsCache[table];

				foreach (var column in columns)
				{
					// Check for columns that potentially reference other tables with "TableNameId"
					if (column.EndsWith("Id", StringComparison.OrdinalIgnoreCase) && column.Length > 2)
					{
						var possibleTableName = (column.Substring(0, column.Length - 2)).Pluralize(true);
						if (tableColumnsCache.TryGetValue(possibleTableName, out var possibleTableColumns) &&
							possibleTableColumns.Contains("Id", StringComparer.OrdinalIgnoreCase) &&
							!string.Equals(possibleTableName, table, StringComparison.OrdinalIgnoreCase))
						{
							resultList.Add(new KeyColumnInfo
							{
								TableName1 = possibleTableName,
								ColumnName1 = "Id",
								TableName2 = table,
								ColumnName2 = column
							});
						}
					}
				}
			}
			return resultList;
		}

		/// <summary>
		/// Matches "…_id" columns to a selected table named by the stem. For example, in orders,
		/// customer_id gives customer; if that table is selected (case ignored) and isn't orders
		/// itself, customer.Id is linked to orders.customer_id. Column names are read anew for
		/// every table.
		/// </summary>
		public IList<KeyColumnInfo> InferKeyColumns_TransactSQL(ObservableCollection<string> tableNames)
		{
			var resultList = new List<KeyColumnInfo>();
			foreach (string table in tableNames)
			{
				IList<string> columns = GetTableColumnNames(table, $"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={FileName};");

				foreach (var column in columns)
				{
					if (column.EndsWith("_id", StringComparison.OrdinalIgnoreCase))
					{
						var entityName = column.Substring(0, column.Length - 3);
						if (tableNames.Contains(entityName, StringComparer.OrdinalIgnoreCase) &&
							!string.Equals(entityName, table, StringComparison.OrdinalIgnoreCase))
						{
							resultList.Add(new KeyColumnInfo
							{
								TableName1 = entityName,
								ColumnName1 = "Id",
								TableName2 = table,
								ColumnName2 = column
							});
						}
					}
				}
			}
			return resultList;
		}

		/// <summary>
		/// Matches the same columns as the T-SQL variant and differs only in the output: the
		/// referenced table name is lower-cased and its key column is given as "id", so Customer_id
		/// gives customer.id.
		/// </summary>
		public IList<KeyColumnInfo> InferKeyColumns_PostgreSQL(ObservableCollection<string> tableNames)
		{
			var resultList = new List<KeyColumnInfo>();
			foreach (string table in tableNames)
			{
				IList<string> columns = GetTableColumnNames(table, $"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={FileName};");

				foreach (var column in columns)
				{
					if (column.EndsWith("_id", StringComparison.OrdinalIgnoreCase))
					{
						var entityName = column.Substring(0, column.Length - 3).ToLower(); // Convert to lowercase for PostgreSQL convention
						if (tableNames.Contains(entityName, StringComparer.OrdinalIgnoreCase) &&
							!string.Equals(entityName, table, StringComparison.OrdinalIgnoreCase))
						{
							resultList.Add(new KeyColumnInfo
							{
								TableName1 = entityName,
								ColumnName1 = "id", // Assuming primary key column is named "id" in PostgreSQL
								TableName2 = table,
								ColumnName2 = column
							});
						}
					}
				}
			}
			return resultList;
		}

		/// <summary>
		/// Checks every column against every selected table name plus "Id". For example,
		/// Orders.CustomersId matches Customers, and ColumnName1 becomes the built name CustomersId
		/// rather than one read from Customers.
		/// </summary>
		public IList<KeyColumnInfo> InferKeyColumns_Legacy(ObservableCollection<string> tableNames)
		{
			var resultList = new List<KeyColumnInfo>();
			foreach (string table in tableNames)
			{
				IList<string> columns = GetTableColumnNames(table, $"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={FileName};");

				foreach (var column in columns)
				{
					foreach (var anotherTable in tableNames)
					{
						if (column.Equals(anotherTable + "Id", StringComparison.OrdinalIgnoreCase) &&
							!string.Equals(anotherTable, table, StringComparison.OrdinalIgnoreCase))
						{
							resultList.Add(new KeyColumnInfo
							{
								TableName1 = anotherTable,
								ColumnName1 = anotherTable + "Id",
								TableName2 = table,
								ColumnName2 = column
							});
						}
					}
				}
			}
			return resultList;
		}


		/// <summary>
		/// Like the plain legacy match, but against the singular table name: Singularize turns
		/// Customers into Customer, so Orders.CustomerId links to Customers, with the same column
		/// name on both sides.
		/// </summary>
		public IList<KeyColumnInfo> InferKeyColumns_LegacySingularized(ObservableCollection<string> tableNames)
		{
			var resultList = new List<KeyColumnInfo>();
			foreach (string table in tableNames)
			{
				IList<string> columns = GetTableColumnNames(table, $"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={FileName};");

				foreach (var column in columns)
				{
					foreach (var anotherTable in tableNames)
					{
						var singularizedTable = anotherTable.Singularize(true, false);
						if (column.Equals(singularizedTable + "Id", StringComparison.OrdinalIgnoreCase) &&
							!string.Equals(anotherTable, table, StringComparison.OrdinalIgnoreCase))
						{
							resultList.Add(new KeyColumnInfo
							{
								TableName1 = anotherTable,
								ColumnName1 = column,
								TableName2 = table,
								ColumnName2 = column
							});
						}
					}
				}
			}
			return resultList;
		}

		/// <summary>
		/// Links two selected tables that share a column ending in "ID" in any case, other than
		/// plain Id. Each ordered pair is visited, so each link is found twice, and ordering the
		/// tuple by table name lets the HashSet keep one; for example, a CustomerID column in both
		/// Orders and Customers gives (Customers, CustomerID, Orders, CustomerID).
		/// </summary>
		private IList<KeyColumnInfo> InferKeyColumns_DirectMatch(ObservableCollection<string> tableNames)
		{
			// Using HashSet to ensure no duplicate relationships are recorded
			HashSet<(string, string, string, string)> foreignKeys = new HashSet<(string, string, string, string)>();

			// Cache column names for each table using a cleaner approach
			var tableColumnsCache = tableNames.ToDictionary(
				table => table,
				table => GetTableColumnNames(table, $"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={FileName};"),
				StringComparer.OrdinalIgnoreCase);

			// Iterate through each table and compare its columns against all other tables
			foreach (var table1 in tableNames)
			{
				foreach (var table2 in tableNames)
				{
					if (!table1.Equals(table2, StringComparison.OrdinalIgnoreCase))
					{
						var commonColumns = tableColumnsCache[table1].Intersect(tableColumnsCache[table2], StringComparer.OrdinalIgnoreCase)
							.Where(col => col.EndsWith("ID", StringComparison.OrdinalIgnoreCase) && !col.Equals("Id", StringComparison.OrdinalIgnoreCase));

						foreach (var commonColumn in commonColumns)
						{
							var relationship = string.Compare(table1, table2, StringComparison.OrdinalIgnoreCase) < 0
								? (table1, commonColumn, table2, commonColumn)
								: (table2, commonColumn, table1, commonColumn);

							foreignKeys.Add(relationship);
						}
					}
				}
			}

			// Convert the collected relationships to KeyColumnInfo objects and return them
			return foreignKeys
				.Select(k => new KeyColumnInfo { TableName1 = k.Item1, ColumnName1 = k.Item2, TableName2 = k.Item3, ColumnName2 = k.Item4 })
				.ToList();
		}
	}
}
