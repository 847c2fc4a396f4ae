using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;

using Microsoft.Win32;

namespace CADConnect.Utils
{
    /// <summary>
    /// Reads string values from a fixed key under HKEY_CURRENT_USER.
    /// </summary>
    class RegistryManager
    {
        static readonly string PATH = @"Software\Dalneto Corporation\BRILARIX\Plus";
        public static string LANGUAGE = "Language";
        /// <summary>
        /// Returns the value's ToString result, so a DWORD value comes back as decimal text. It
        /// returns null when either the key or the named value is missing.
        /// </summary>
        public String GetValue(String key)
        {
            var registryClass = Registry.CurrentUser.OpenSubKey(PATH);
            if (registryClass != null)
            {
                var value = registryClass.GetValue(key);
                if (value != null)
                {
                    registryClass.Close();
                    return value.ToString();
                }
            }

            return null;
        }
    }
}
