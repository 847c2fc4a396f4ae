/*
 * Holds two table and column name pairs: TableName1 with ColumnName1 and TableName2 with
 * ColumnName2.
 */
using Newtonsoft.Json;
namespace BrilaRix.Model.DB
{
    public class KeyColumnInfo
    {
        public string TableName1 { get; set; }
        public string ColumnName1 { get; set; }
        public string TableName2 { get; set; }
        public string ColumnName2 { get; set; }
    }
}
