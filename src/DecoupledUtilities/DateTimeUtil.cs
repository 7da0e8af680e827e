using System;
using System.Globalization;

namespace DecoupledUtilities
{
    /// <summary>
    /// Server dates are read in the invariant culture; text that does not parse gives DateTime.MinValue.
    /// </summary>
    public static class DateTimeUtil
    {
        public static DateTime ParseProduceDate(string date)
        {
            // Keeps the date as the server wrote it, so a UTC midnight stays on its day.
            return Parse(date, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public static DateTime ParseDateWithoutFormat(string date)
        {
            // Stored dates were written with DateTime.ToString, in the current culture.
            return Parse(date, CultureInfo.CurrentCulture, DateTimeStyles.None);
        }

        public static DateTime ParseFullDateTime(string dateTime)
        {
            return Parse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        public static DateTime ParseWatchedAtTime(string watchedAt)
        {
            return Parse(watchedAt, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        public static DateTime ConvertUtcToLocalDate(string utcDate)
        {
            return Parse(utcDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
        }

        public static DateTime ParseDate(string date, string format)
        {
            return DateTime.TryParseExact(date, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result) ? result : DateTime.MinValue;
        }

        private static DateTime Parse(string date, IFormatProvider culture, DateTimeStyles styles)
        {
            return DateTime.TryParse(date, culture, styles, out var result) ? result : DateTime.MinValue;
        }

        /// <summary>
        /// Midnight of the first Monday after today, so on a Monday it is a week away.
        /// </summary>
        public static DateTime GetNextMonday()
        {
            return DateTime.Today.AddDays(7 - ((int)DateTime.Today.DayOfWeek + 6) % 7);
        }

        public static DateTime GetWeekAfterNextMonday()
        {
            return GetNextMonday().AddDays(7);
        }

        public static string FormatDate(DateTime date, string format)
        {
            return date.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string FormatNow(string format)
        {
            return FormatDate(DateTime.Now, format);
        }

        public static string FormatNowForOfflineData()
        {
            // Offline records are sent later, so they carry UTC time.
            return FormatDate(DateTime.UtcNow, "yyyy-MM-dd'T'HH:mm:ss'Z'");
        }

        public static string FormatDateForSendingTransaction(DateTime date)
        {
            return FormatDate(date, "yyyy-MM-dd");
        }
    }
}
