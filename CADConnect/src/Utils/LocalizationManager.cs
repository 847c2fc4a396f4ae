/*
 * Sets the current thread's culture and UI culture, plus the DevExpress localization culture, from
 * a language name read from the registry. It falls back to en-US when the value is absent or
 * reading it throws.
 */
using CADConnect.Implementations;
using CADConnect.Interfaces;
using System;
using System.Threading;
using System.Globalization;
using DevExpress.Utils;


namespace CADConnect.Utils
{
    public static class LocalizationManager
    {
        public static void SetCulture()
        {
            var lang = GetBrilaRixPlusLanguage();
            // A registry value that is not a valid culture name throws from this constructor; only
            // errors from the registry read are caught below.
            var culture = new CultureInfo(lang);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            LocalizationHelper.SetCurrentCulture(lang);
        }

        static string GetBrilaRixPlusLanguage()
        {
            string lang = null;

            try
            {
                RegistryManager rm = new RegistryManager();
                lang = rm.GetValue(RegistryManager.LANGUAGE);
            }
            catch (Exception ex)
            {
                ILogger logger = new Logger();
                logger.LogError(ex, "Error retrieving language from registry. Defaulting to en-US.");
            }
            return lang ?? "en-US";
        }
    }
}
