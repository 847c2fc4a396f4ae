using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Runtime.Utils
{
    /// <summary>
    /// Date texts of date items, and the date patterns offered in the options.
    /// </summary>
    public class DateTimeUtils
    {
        private static readonly DateTimeUtils instance = new DateTimeUtils();

        public static DateTimeUtils Instance()
        {
            return instance;
        }

        private DateTimeUtils()
        {
        }

        /// <summary>
        /// The date moved by changeBy (when given) and written with the .NET pattern in the
        /// current culture; e.g. 2024-01-31 with one month and "dd.MM.yyyy" gives "29.02.2024".
        /// </summary>
        public string Format(DateTime date, string format, DateChange changeBy)
        {
            if (changeBy != null)
            {
                date = date.AddYears(changeBy.Years).AddMonths(changeBy.Months)
                    .AddDays(7 * changeBy.Weeks + changeBy.Days)
                    .AddHours(changeBy.Hours).AddMinutes(changeBy.Minutes).AddSeconds(changeBy.Seconds);
            }
            return date.ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Every date and time pattern of the current culture, each once.
        /// </summary>
        public ICollection<string> AvailableDateTimeFormats()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns().Distinct().ToList();
        }
    }
}
