/*
 * Holds a single shared instance that applies language-based unit and date defaults to the saved
 * application settings, and looks up localized messages.
 */
using System.Globalization;
using System.Resources;
using BrilaRix.Model;
using BrilaRix.Properties;
using BrilaRix.Resources.Localization.Messages;

namespace BrilaRix.CommonUtils
{
    public class LocaleUtil
    {
        private static LocaleUtil instance = new LocaleUtil();

        public static LocaleUtil Instance()
        {
            return instance;
        }

        private LocaleUtil(){}

        public void ConfigLocaleBaseOnLanguage(string language)
        {
            // Only the exact string "en-US" selects inches and the US date format. Any other
            // value, including null, selects millimeters and the other date format, and both
            // settings are saved at once.
            Properties.Settings.Default.MeasurementUnits = "en-US".Equals(language) ? Unit.Inches : Unit.Millimeters;
            Properties.Settings.Default.DateFormat = "en-US".Equals(language) ? Properties.Settings.Default.DefaultUSDateFormat : Properties.Settings.Default.DefaultAllOtherDateFormat;
            Properties.Settings.Default.Save();
        }

        public string GetLocalizedMessage(string selectedLanguage, string messageKey)
        {
            ResourceManager MessageResourceManager = Resources.Localization.Messages.Resources.ResourceManager;
            // An unknown culture name makes this constructor throw.
            CultureInfo requestedCulture = new CultureInfo(selectedLanguage);

            return MessageResourceManager.GetString(messageKey, requestedCulture);
        }
    }
}
