/*
 * Formats a DateTime as a four-digit year and a two-digit month, dropping the day.
 */
namespace FendaTo.Core;

using System;

public static class DateTimeExtension
{
    public static string ToVeryShortDateString(this DateTime date)
    {
        return date.ToString("yyyy-MM");
    }
}
