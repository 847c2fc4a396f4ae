using System.Linq;
using Microsoft.Win32;

namespace BrilaRix.Runtime.ODBC
{
    /// <summary>
    /// One ODBC data source name with the driver it uses.
    /// </summary>
    public class ODBCDSN
    {
        private readonly string dsnName;
        private readonly string driverName;

        public ODBCDSN(string dsnName, string driverName)
        {
            this.dsnName = dsnName;
            this.driverName = driverName;
        }

        public string GetDSNName()
        {
            return dsnName;
        }

        public override string ToString()
        {
            return dsnName;
        }
    }

    /// <summary>
    /// The data source names the ODBC administrator keeps in the registry, per user and for the
    /// whole machine; null when there is no such list.
    /// </summary>
    public static class ODBCManager
    {
        private const string DataSourcesKey = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources";

        public static ODBCDSN[] GetUserDSNList()
        {
            return GetDSNList(Registry.CurrentUser);
        }

        public static ODBCDSN[] GetSystemDSNList()
        {
            return GetDSNList(Registry.LocalMachine);
        }

        private static ODBCDSN[] GetDSNList(RegistryKey root)
        {
            using (RegistryKey key = root.OpenSubKey(DataSourcesKey))
            {
                if (key == null)
                    return null;
                return key.GetValueNames().Select(name => new ODBCDSN(name, key.GetValue(name) as string)).ToArray();
            }
        }
    }
}
