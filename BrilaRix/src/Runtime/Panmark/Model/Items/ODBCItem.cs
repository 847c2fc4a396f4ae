using BrilaRix.Runtime.Panmark.Archive;
using System.Collections.Generic;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    /// <summary>
    /// Database field item; the format index properties are not read from the archive and start at
    /// zero.
    /// </summary>
    public class ODBCItem : GenericItem
    {
        //
        // Variables to manage the edit format page  
        //
        public int FormatItemIdx { get; set; }
        public int FormatIdx { get; set; }
        public int DateFormatIdx { get; set; }
        public int BlobFormatIdx { get; set; }
        public int BooleanFormatIdx { get; set; }
        public int NumericFormatIdx { get; set; }

        public string ODBCFormatOutput;
        /// <summary>Defines the format that is entered</summary>
        public string ODBCFormat;
        /// <summary>The format to use for blob fields</summary>
        public string ODBCBlobFormat;
        /// <summary>The format to use for boolean fields</summary>
        public string ODBCBooleanFormat;
        public string ODBCFormatLength;
        /// <summary>The character to use to separate fields</summary>
        public List<string> ODBCFormatSeparator;
        /// <summary>The format to use for date fields</summary>
        public List<string> ODBCDateFormat;
        /// <summary>The format to use when boolean field is TRUE</summary>
        public List<string> ODBCTrueFormat;
        /// <summary>The format to use when boolean field is FALSE</summary>
        public List<string> ODBCFalseFormat;
        /// <summary>The format to use for numeric fields</summary>
        public List<string> ODBCNumericFormat;
        public bool DisplayData;
        public uint DatabaseID;
        public List<string> ODBCInfoList;

        /// <summary>
        /// Explicit zeroing matches the default for int; the indexes are never set by Read.
        /// </summary>
        public ODBCItem()
        {
            FormatItemIdx = 0;
            FormatIdx = 0;
            DateFormatIdx = 0;
            BlobFormatIdx = 0;
            BooleanFormatIdx = 0;
            NumericFormatIdx = 0;
        }

        /// <summary>
        /// Archive order: five strings, five string lists, a bool, a uint, then the info list; any
        /// reorder misreads all later fields.
        /// </summary>
        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out ODBCFormatOutput);
            archive.Read(out ODBCFormat);
            archive.Read(out ODBCBlobFormat);
            archive.Read(out ODBCBooleanFormat);
            // ODBCFormatLength is stored as a string, not a number.
            archive.Read(out ODBCFormatLength);
            archive.ReadCStringList(out ODBCFormatSeparator);
            archive.ReadCStringList(out ODBCDateFormat); 
            archive.ReadCStringList(out ODBCTrueFormat);
            archive.ReadCStringList(out ODBCFalseFormat);
            archive.ReadCStringList(out ODBCNumericFormat); 
            archive.Read(out DisplayData);
            archive.Read(out DatabaseID);
            // This last list holds the info entries as strings.
            archive.ReadCStringList(out ODBCInfoList);
        }
    }
}
