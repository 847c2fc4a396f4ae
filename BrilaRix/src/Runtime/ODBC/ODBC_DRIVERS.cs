/*
 * Supported ODBC drivers, where SQL_SERVER is the only member.
 */
namespace BrilaRix.Runtime.ODBC
{
    public enum ODBC_DRIVERS
    {
        SQL_SERVER
    }
}
