using System;
using System.Globalization;

/// <summary>
/// Date helpers for the date strings of the server and the master tables (ISO 8601).
/// </summary>
public static class DateUtil
{
    public static string ToISO8601(DateTime dt)
    {
        return dt.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
    }

    public static DateTime Parse(string dateTimeString, IFormatProvider provider)
    {
        return DateTime.Parse(dateTimeString, provider ?? CultureInfo.InvariantCulture);
    }

    public static DateTime GetDateTime(string dateTimeString)
    {
        return dateTimeString.ToDateTime();
    }

    /// <summary>
    /// start &lt;= dt &lt; end; an empty bound is open.
    /// </summary>
    public static bool IsBetween(DateTime dt, string start, string end)
    {
        return (string.IsNullOrEmpty(start) || start.ToDateTime() <= dt)
            && (string.IsNullOrEmpty(end) || dt < end.ToDateTime());
    }

    /// <summary>
    /// Compares the given date with the server's now: negative when it is earlier.
    /// </summary>
    public static int GetDateTimeCompare(string dateTimeString)
    {
        return DateTime.Compare(GetDateTime(dateTimeString), ServerDate.Now);
    }

    /// <summary>
    /// Distance from the server's now in days, hours or minutes, e.g. "3日前" / "2時間後".
    /// </summary>
    public static string GetRelativeDateString(DateTime dt, string pastSuffix, string futureSuffix)
    {
        TimeSpan span = dt - ServerDate.Now;
        string suffix = span < TimeSpan.Zero ? pastSuffix : futureSuffix;
        span = span.Duration();
        if (span.TotalDays >= 1)
        {
            return (int)span.TotalDays + "日" + suffix;
        }
        if (span.TotalHours >= 1)
        {
            return (int)span.TotalHours + "時間" + suffix;
        }
        return (int)span.TotalMinutes + "分" + suffix;
    }
}
