/*
 * Reads a database-field info. First come the table, field, condition, ordering, display text and
 * row number. Then come the shared info fields, and finally the data length and a list of format
 * strings.
 */
using System.Collections.Generic;
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Utils;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class ODBCInfo : Info
    {
        public string TableName;
        public string FieldName;
        public string ConditionOperator;
        public string ConditionValue;
        public string Ordering;
        public string Display;
        public int RowNumber;
        public int DataLength;
        public List<string> ODBCFormat;
        public override void Read(MfcArchive archive)
        {
            archive.Read(out TableName);
            archive.Read(out FieldName);
            archive.Read(out ConditionOperator);
            archive.Read(out ConditionValue);
            archive.Read(out Ordering);
            archive.Read(out Display);
            archive.Read(out RowNumber);
            // Here the shared info fields come after the subclass's first fields, so moving this
            // call misaligns every later read.
            base.Read(archive);
            archive.Read(out DataLength);
            archive.ReadCStringList(out ODBCFormat);
        }
    }
}
