// Stand-in for DevExpress.Utils.LocalizationHelper (DevExpress): sets the culture DevExpress's own
// strings follow, which here is the current thread's culture and UI culture.
using System.Globalization;
using System.Threading;

namespace DevExpress.Utils
{
    public static class LocalizationHelper
    {
        public static void SetCurrentCulture(string cultureName)
        {
            var culture = new CultureInfo(cultureName);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
