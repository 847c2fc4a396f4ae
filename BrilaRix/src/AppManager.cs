using System;
using System.Globalization;
using BrilaRix.Runtime;

namespace BrilaRix
{
    /// <summary>
    /// What the running program knows about itself: where it is installed, the open project's
    /// name, the folder last used in a file dialog, the read-only and admin modes, and the
    /// culture chosen in the registry. Set up by App before the first window.
    /// </summary>
    public class AppManager
    {
        private static readonly AppManager instance = new AppManager();

        public static AppManager Instance
        {
            get { return instance; }
        }

        private AppManager()
        {
            BaseDir = AppDomain.CurrentDomain.BaseDirectory;
            CurrentCulture = CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// The program's folder, with a trailing separator; {AppDir} in the EMContext connection
        /// string stands for it.
        /// </summary>
        public string BaseDir { get; set; }

        public string ProjectName { get; set; }

        public bool ReadOnly { get; set; }

        public string LastDirectory { get; set; }

        public bool AdminMode { get; set; }

        public CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Takes the language saved in the registry (it changes only with a restart); an unknown
        /// or missing one keeps the system's culture.
        /// </summary>
        public void LoadCulture()
        {
            string language = RegistryManager.Instance.GetValue(RegistryManager.LANGUAGE);
            if (string.IsNullOrEmpty(language))
                return;
            try
            {
                CurrentCulture = new CultureInfo(language);
            }
            catch (CultureNotFoundException)
            {
            }
        }
    }
}
