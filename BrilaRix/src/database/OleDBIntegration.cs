using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace BrilaRix.database
{
	/// <summary>
	/// Lists table names through OleDb for SQL Server and Access; names come back trimmed and
	/// upper-cased.
	/// </summary>
	class OleDBIntegration
	{		/// <summary>
			/// Loads all tables from a SQL Server database through OleDb
			/// </summary>
			/// <returns></returns>
		public static List<string> LoadTablesSqlServer(string connectionString)
		{
			// Modifying the connection string
			string oledbConnectionString = "Provider=SQLOLEDB;" + connectionString.Replace("Integrated Security=True", "Integrated Security=SSPI").Replace("Persist Security Info=True", "");

			return LoadDatabaseSchemaTables(oledbConnectionString);
		}


		public static List<string> LoadTablesAccess(string fileName)
		{
			// Setting the connection string for Access
			string oledbConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + fileName + ";";

			return LoadDatabaseSchemaTables(oledbConnectionString);
		}

		/// <summary>
		/// Loads the table names from the specified database and outputs them to a List<string>. Returns the List<string>.
		/// </summary>
		/// <param name="connectionString"></param>
		/// <returns></returns>
		private static List<string> LoadDatabaseSchemaTables(string connectionString)
		{
			var tableNames = new List<string>();
			using (OleDbConnection connection = new OleDbConnection(connectionString))
			{
				connection.Open();

				// The restrictions are null, so every table kind the provider reports, including
				// system tables and views, is listed.
				DataTable schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

				foreach (DataRow row in schema.Rows)
				{
					string tbl = row["TABLE_NAME"].ToString().Trim().ToUpper();
					tableNames.Add(tbl);
				}

				connection.Close();
			}
			return tableNames;
		}
	}
}
