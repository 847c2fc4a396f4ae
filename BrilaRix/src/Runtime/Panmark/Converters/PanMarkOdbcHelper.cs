/*
 * Reads single values from ODBC data sources for PanMark items and turns them into text. An
 * ODBCItem carries a stored SQL statement, a DSN name and format lists for each data type, and
 * cursors kept on the item walk those lists. For a BarcodeItem with an ODBCInfo, the SELECT is
 * built here from the field, table, condition and ordering. Each read opens a connection by DSN
 * name, fetches only the row at valueIdx and formats its columns by their .NET type through
 * PanMarkOdbcDataFormatter. The IsOdbcDataSourceAvailable overloads check whether the DSN is
 * registered as a user or system data source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Text;
using BrilaRix.Runtime.Panmark.Model.Items;
using BrilaRix.Runtime.ODBC;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public static class PanMarkOdbcHelper
    {
        /// <summary>
        /// These are positions within ODBCItem.ODBCInfoList. The code here reads the SQL text at
        /// SQL_CLAUSE_IDX and the DSN name at DATABASE, so the list needs at least six entries or
        /// ElementAt throws ArgumentOutOfRangeException.
        /// </summary>
        private static readonly int SQL_CLAUSE_IDX = 0;
        private static readonly int SELECT_CLAUSE_IDX = 1;
        private static readonly int FROM_CLAUSE_IDX = 2;
        private static readonly int WHERE_CLAUSE_IDX = 3;
        private static readonly int ORDERBY_CLAUSE_IDX = 4;
        private static readonly int DATABASE = 5;
        private static readonly int SELECT_FIELD_IDX = 6;
        private static readonly int SELECT_TABLE_IDX = 7;
        private static readonly int WHERE_FIELD_IDX = 8;
        private static readonly int WHERE_OPERATOR_IDX = 9;
        private static readonly int WHERE_VALUE_IDX = 10;
        private static readonly int ORDERBY_FIELD_IDX = 11;
        private static readonly int ORDERBY_CONDITION_IDX = 12;
        private static readonly int SELECT_AND_EDIT_IDX = 13;

        public static bool IsOdbcDataSourceAvailable(ODBCItem item)
        {
            // User and system DSNs are merged, with null or empty arrays skipped, so a name
            // registered in either scope counts. The name is then compared with Equals.
            List<ODBCDSN> dsnList = new List<ODBCDSN>();
            ODBCDSN[] userDsn = ODBCManager.GetUserDSNList();
            if (userDsn != null && userDsn.Length > 0) { dsnList.AddRange(userDsn); }
            ODBCDSN[] systemDsn = ODBCManager.GetSystemDSNList();
            if (systemDsn != null && systemDsn.Length > 0) { dsnList.AddRange(systemDsn); }
            return dsnList.Any((x) => x.GetDSNName().Equals(item.ODBCInfoList.ElementAt(DATABASE)));
        }

        public static string ReadValueForOdbcItem(ODBCItem item, int valueIdx)
        {
            string dataValue = null;
            // The connection string names only the DSN, so every other connection setting comes
            // from that DSN's own configuration.
            using (OdbcConnection connection = new OdbcConnection(string.Format("DSN={0}", item.ODBCInfoList.ElementAt(DATABASE))))
            {
                try
                {
                    string strSql = item.ODBCInfoList.ElementAt(SQL_CLAUSE_IDX);
                    DataTable table = new DataTable();
                    OdbcDataAdapter adapter = new OdbcDataAdapter(strSql, connection);
                    connection.Open();
                    // Fill(startRecord, maxRecords, table) skips valueIdx rows and keeps at most
                    // one, so valueIdx is a zero-based row number. A row past the end leaves the
                    // table empty, and the method returns null.
                    adapter.Fill(valueIdx, 1, table);
                    if (table.Rows.Count.Equals(1))
                    {
                        DataRow row = table.Rows[0];
                        StringBuilder builder = new StringBuilder();
                        int columnCount = 0;
                        while (item.FormatItemIdx < item.ODBCFormat.Length)
                        {
                            switch (item.ODBCFormat[item.FormatItemIdx])
                            {
                                case 'K':
                                    var column = table.Columns[columnCount];
                                    columnCount++;
                                    builder.Append(FormatResult(column, row, columnCount - 1, item));
                                    break;
                                case 'B':
                                    builder.Append(',');
                                    break;
                                case 'E':
                                    builder.Append("\r\n");
                                    break;
                                case 'I':
                                    builder.Append("\t");
                                    break;
                                case 'J':
                                    {
                                        builder.Append(item.ODBCFormatSeparator.ElementAt(item.FormatIdx));
                                        item.FormatIdx++;
                                        break;
                                    }
                                case 'C':
                                case 'D':
                                case 'F':
                                case 'H':
                                default:
                                    builder.Append(" ");
                                    break;
                            }
                            // FormatItemIdx, FormatIdx and the typed cursors used in FormatResult
                            // live on the item and stay advanced after the read. This loop ends
                            // with FormatItemIdx at ODBCFormat.Length, so a later read with the
                            // same item appends nothing unless the cursors are reset first.
                            item.FormatItemIdx++;
                        }
                        dataValue = builder.ToString();
                    }
                    connection.Close();
                }
                catch (Exception e)
                {
                    // Any failure closes the connection if it is still open and makes the result
                    // null. Failures include opening the connection, running the query, a cast in
                    // FormatResult or running out of format or separator entries.
                    if (!ConnectionState.Closed.Equals(connection.State))
                    {
                        connection.Close();
                    }
                    dataValue = null;
                }
            }
            return dataValue;
        }

        private static string FormatResult(DataColumn column, DataRow row, int idx, ODBCItem item)
        {
            // The column's declared DataType picks the formatter, and each type has its own cursor
            // on the item. So the second DateTime column uses the second date format, whatever
            // columns of other types lie between them. A DBNull value fails the cast or conversion
            // in the typed branches, which the caller turns into null. In the fallback branch a
            // DBNull prints as an empty string.
            Type type = column.DataType;
            object value = row.ItemArray[idx];
            if (type == typeof(DateTime))
            {
                string result = PanMarkOdbcDataFormatter.FormatDateTimeValue((DateTime)value, item.ODBCDateFormat.ElementAt(item.DateFormatIdx));
                item.DateFormatIdx++;
                return result;
            }
            else if (type == typeof(bool))
            {
                // FormatBoolValue receives the cursor value itself rather than a selected element,
                // and the cursor advances only after the call.
                string result = PanMarkOdbcDataFormatter.FormatBoolValue((bool)value, item.ODBCBooleanFormat, item.BooleanFormatIdx, item.ODBCTrueFormat, item.ODBCFalseFormat);
                item.BooleanFormatIdx++;
                return result;
            }
            else if (type == typeof(byte[]))
            {
                string result = PanMarkOdbcDataFormatter.FormatByteArray((byte[])value, item.ODBCBlobFormat[item.BlobFormatIdx]);
                item.BlobFormatIdx++;
                return result;
            }
            else if (type == typeof(decimal))
            {
                // Decimal, float and double values are all formatted through a double, so a
                // decimal with more significant digits than a double can hold is rounded.
                string result = PanMarkOdbcDataFormatter.FormatNumericValue(Convert.ToDouble(value), item.ODBCNumericFormat.ElementAt(item.NumericFormatIdx));
                item.NumericFormatIdx++;
                return result;
            }
            else if (type == typeof(float))
            {
                string result = PanMarkOdbcDataFormatter.FormatNumericValue(Convert.ToDouble(value), item.ODBCNumericFormat.ElementAt(item.NumericFormatIdx));
                item.NumericFormatIdx++;
                return result;
            }
            else if (type == typeof(double))
            {
                string result = PanMarkOdbcDataFormatter.FormatNumericValue(Convert.ToDouble(value), item.ODBCNumericFormat.ElementAt(item.NumericFormatIdx));
                item.NumericFormatIdx++;
                return result;
            }
            else
            {
                return row.ItemArray[idx].ToString();
            }
        }

        /// <summary>
        /// Performs the same user-and-system DSN lookup as the ODBCItem overload, but the name to
        /// match comes from BarcodeItem.Database.
        /// </summary>
        public static bool IsOdbcDataSourceAvailable(BarcodeItem item)
        {
            List<ODBCDSN> dsnList = new List<ODBCDSN>();
            ODBCDSN[] userDsn = ODBCManager.GetUserDSNList();
            if (userDsn != null && userDsn.Length > 0) { dsnList.AddRange(userDsn); }
            ODBCDSN[] systemDsn = ODBCManager.GetSystemDSNList();
            if (systemDsn != null && systemDsn.Length > 0) { dsnList.AddRange(systemDsn); }
            return dsnList.Any((x) => x.GetDSNName().Equals(item.Database));
        }

        /// <summary>
        /// Wraps a name in backticks and doubles any backtick inside it. For example, a`b becomes
        /// `a``b`, and null becomes the empty quoted name ``.
        /// </summary>
        private static string EscapeString(string inputString)
        {
            return string.Format( "`{0}`", (inputString ?? string.Empty).Replace("`", "``") );
        }

        public static string ReadValueForOdbcInfo(BarcodeItem barcode, ODBCInfo odbcInfo, int valueIdx)
        {
            string dataValue = null;
            using (OdbcConnection connection = new OdbcConnection(string.Format("DSN={0}", barcode.Database)))
            {
                try
                {
                    // Example with AllowDuplicates 0, FieldName Code, TableName Items, operator
                    // "greater than", ConditionValue 10 and Ordering ASC: SELECT DISTINCT `Code`
                    // FROM Items WHERE `Code` > 10 ORDER BY `Code` ASC. The condition and the
                    // ordering both apply to the selected field.
                    StringBuilder sqlBuilder = new StringBuilder();
                    sqlBuilder.Append("SELECT ");
                    // DISTINCT is added only when AllowDuplicates equals 0.
                    if (0.Equals(barcode.AllowDuplicates))
                    {
                        sqlBuilder.Append("DISTINCT ");
                    }
                    sqlBuilder.Append(EscapeString(odbcInfo.FieldName)).Append(" ");
                    sqlBuilder.Append("FROM ").Append(odbcInfo.TableName);
                    if (!string.IsNullOrEmpty(odbcInfo.ConditionOperator))
                    {
                        sqlBuilder.Append(" WHERE ").Append(EscapeString(odbcInfo.FieldName)).Append(" ").Append(ConvertOperator(odbcInfo.ConditionOperator)).Append(" ").Append(odbcInfo.ConditionValue);
                    }
                    if (!string.IsNullOrEmpty(odbcInfo.Ordering))
                    {
                        sqlBuilder.Append(" ORDER BY ").Append(EscapeString(odbcInfo.FieldName)).Append(" ").Append(odbcInfo.Ordering);
                    }

                    DataTable table = new DataTable();
                    OdbcDataAdapter adapter = new OdbcDataAdapter(sqlBuilder.ToString(), connection);
                    connection.Open();
                    // As in ReadValueForOdbcItem, only the row at zero-based valueIdx is fetched.
                    // With DISTINCT the index counts distinct values, so duplicate values do not
                    // use up indices.
                    adapter.Fill(valueIdx, 1, table);
                    if (table.Rows.Count.Equals(1))
                    {
                        DataRow row = table.Rows[0];
                        // Only the first column is read, and it is formatted from fixed ODBCFormat
                        // entries. DateTime and numeric values use entry 0, bool uses entries 0 to
                        // 2, and byte arrays use the first character of entry 0. No cursor on the
                        // barcode or odbcInfo changes, so repeated calls with different valueIdx
                        // values format their rows in the same way.
                        Type type = table.Columns[0].DataType;
                        object value = row.ItemArray[0];

                        if (type == typeof(DateTime))
                        {
                            dataValue = PanMarkOdbcDataFormatter.FormatDateTimeValue((DateTime)value, odbcInfo.ODBCFormat[0]);
                        }
                        else if (type == typeof(bool))
                        {
                            dataValue = PanMarkOdbcDataFormatter.FormatBoolValue((bool)value, odbcInfo.ODBCFormat[0], odbcInfo.ODBCFormat[1], odbcInfo.ODBCFormat[2]);
                        }
                        else if (type == typeof(byte[]))
                        {
                            dataValue = PanMarkOdbcDataFormatter.FormatByteArray((byte[])value, odbcInfo.ODBCFormat[0][0]);
                        }
                        else if (type == typeof(decimal))
                        {
                            dataValue = PanMarkOdbcDataFormatter.FormatNumericValue(Convert.ToDouble(value), odbcInfo.ODBCFormat[0]);
                        }
                        else if (type == typeof(float))
                        {
                            dataValue = PanMarkOdbcDataFormatter.FormatNumericValue(Convert.ToDouble(value), odbcInfo.ODBCFormat[0]);
                        }
                        else if (type == typeof(double))
                        {
                            dataValue = PanMarkOdbcDataFormatter.FormatNumericValue(Convert.ToDouble(value), odbcInfo.ODBCFormat[0]);
                        }
                        else
                        {
                            dataValue = row.ItemArray[0].ToString();
                        }
                    }
                    connection.Close();
                }
                catch (Exception e)
                {
                    if (!ConnectionState.Closed.Equals(connection.State))
                    {
                        connection.Close();
                    }
                    dataValue = null;
                }
            }
            return dataValue;
        }
     
        private static string ConvertOperator(string legacyOperator)
        {
            // Matching is done on the lowercased phrase, so "Greater Than" maps to ">". Several
            // phrases share one SQL operator, and an unknown operator comes back unchanged in its
            // original case. Only the keyword is produced here: any wildcards for "begins with",
            // "contains" or "ends with", and the bounds for "between", have to be in
            // ConditionValue already.
            switch (legacyOperator.ToLower())
            {
                case "begins with":
                    return "LIKE";
                case "between":
                    return "BETWEEN";
                case "contains":
                    return "LIKE";
                case "does not begin with":
                    return "NOT LIKE";
                case "does not contain":
                    return "NOT LIKE";
                case "does not end with":
                    return "NOT LIKE";
                case "ends with":
                    return "LIKE";
                case "equal":
                    return "=";
                case "greater than":
                    return ">";
                case "greater than equal":
                    return ">=";
                case "in":
                    return "IN";
                case "is not null":
                    return "IS NOT NULL";
                case "is null":
                    return "IS NULL";
                case "less than":
                    return "<";
                case "less than equal":
                    return "<=";
                case "like":
                    return "LIKE";
                case "not between":
                    return "NOT BETWEEN";
                case "not equal":
                    return "<>";
                case "not in":
                    return "NOT IN";
                case "not like":
                    return "NOT LIKE";
                default:
                    return legacyOperator;
            }
        }
    }
}
