/*
 * Formats with the short-date pattern "d" in the default thread UI culture, or in the current
 * culture if that is unset.
 */
using System;
using System.Globalization;

namespace LorbeRel.Application.Extensions;

public static class DateTimeExtensions
{
    public static string ToShortDateStringLocalised(this in DateTime date) =>
        date.ToString(
            "d",
            CultureInfo.DefaultThreadCurrentUICulture);
}
