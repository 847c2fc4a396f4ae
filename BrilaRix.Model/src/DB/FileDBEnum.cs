/*
 * The file kinds a FileDataSource stores in FileType, numbered 0 (Text) to 4 (Image).
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;

namespace BrilaRix.Model.DB
{
    public enum FileDBEnum
    {
        Text,
        Excel,
        XML,
        PDF,
        Image
    };
}
