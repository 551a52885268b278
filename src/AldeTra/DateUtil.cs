using System;

namespace AldeTra
{
    /// <summary>
    /// Date helpers. Server dates are texts like "2024-05-17 18:30:00" (date, a space, then time);
    /// parts of a date are split on "-" and parts of a time on ":". Timestamps are unix seconds.
    /// </summary>
    public static class DateUtil
    {
        static string Part(string text, char separator, int index)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            string[] parts = text.Split(separator);
            return index < parts.Length ? parts[index] : string.Empty;
        }

        public static string GetDate(string date) { return Part(date, ' ', 0); }

        public static string GetTime(string date) { return Part(date, ' ', 1); }

        public static string GetYear(string date, int index, string separator = "-")
        {
            return Part(date, separator[0], index);
        }

        public static string GetMonth(string date) { return Part(date, '-', 1); }

        public static string GetHours(string time) { return Part(time, ':', 0); }

        public static string GetMinutes(string time) { return Part(time, ':', 1); }

        public static string GetSeconds(string time) { return Part(time, ':', 2); }

        /// <summary>
        /// "2024-05-17" gives "17-05-2024" and back.
        /// </summary>
        public static string ReverseDate(string date)
        {
            if (string.IsNullOrEmpty(date)) return string.Empty;
            string[] parts = date.Split('-');
            Array.Reverse(parts);
            return string.Join("-", parts);
        }

        /// <summary>
        /// A news date as day/month/year, e.g. "2024-05-17 18:30:00" gives "17/05/2024".
        /// </summary>
        public static string GetNewsDate(string date)
        {
            return ReverseDate(GetDate(date)).Replace('-', '/');
        }

        /// <summary>
        /// Date and hours:minutes of a date text, on two lines when multiline is true, else
        /// separated by a space: "17/05/2024 18:30:00" gives "17/05/2024\n18:30".
        /// </summary>
        public static string GetMultilineDate(string date, bool multiline)
        {
            string time = GetTime(date);
            if (time.Length > 5) time = time.Substring(0, 5);
            return GetDate(date) + (multiline ? "\n" : " ") + time;
        }

        /// <summary>
        /// Unix seconds of a date. A date of unspecified kind (parsed from a server text) is taken
        /// as UTC; a local date (DateTime.Now) is converted first.
        /// </summary>
        public static long ConvertToTimestamp(DateTime date)
        {
            if (date.Kind == DateTimeKind.Unspecified) date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
            return new DateTimeOffset(date).ToUnixTimeSeconds();
        }

        /// <summary>
        /// Local date and time of unix seconds.
        /// </summary>
        public static DateTime TimestampToDate(double timestamp)
        {
            return DateTime.UnixEpoch.AddSeconds(timestamp).ToLocalTime();
        }
    }
}
