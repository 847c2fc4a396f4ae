/*
 * Reads and writes string values under one fixed key in the current user's registry hive, through
 * a lazily created shared instance.
 */
using System;
using Microsoft.Win32;

namespace BrilaRix.Runtime
{
    class RegistryManager
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; both methods use it.
        /// </summary>
        private static readonly string PATH = @"Software\Dalneto Corporation\BRILARIX\Plus";

        /// <summary>
        /// Value names used under that key.
        /// </summary>
        public static string LANGUAGE = "Language";
        public static string SERIAL_NUMBER = "SerialNumber";
        public static string DAYS_LEFT = "DaysLeft";

        /// <summary>
        /// Returns null when the key or the value is missing; other values come back through
        /// ToString.
        /// </summary>
        public string GetValue(string key)
        {
            RegistryKey subKey = Registry.CurrentUser.OpenSubKey(PATH);
            if (subKey != null)
            {
                object value = subKey.GetValue(key);
                if (value != null)
                {
                    subKey.Close();
                    return value.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it, so the first write also makes the key; the
        /// value is stored as a registry string.
        /// </summary>
        public void SetValue(string key, string value)
        {
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(PATH);
            if (subKey != null)
            {
                subKey.SetValue(key, value);
                subKey.Close();
            }
        }

        private static volatile RegistryManager instance;
        private static object syncRoot = new Object();

        public static RegistryManager Instance
        {
            get
            {
                // Double-checked creation under syncRoot; volatile on the field makes the unlocked
                // read see a completed instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RegistryManager();
                    }
                }

                return instance;
            }
        }
    }
}
