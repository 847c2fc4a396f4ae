/*
 * Carries ODBC field values keyed by ODBCInfo, which BuildHolderText appends to barcode text; the
 * dictionary starts empty.
 */
using System.Collections.Generic;
using BrilaRix.Runtime.Panmark.Model.Items;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkBarCodeOdbcDataHolder
    {
        public Dictionary<ODBCInfo, string> Data { get; set; }

        public PanMarkBarCodeOdbcDataHolder()
        {
            Data = new Dictionary<ODBCInfo, string>();
        }
    }
}
