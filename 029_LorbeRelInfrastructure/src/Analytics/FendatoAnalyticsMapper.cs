/*
 * Converts the app's theme preference to the matching color theme of the analytics library, one to
 * one.
 */
using System;
using moose.bridalia;
using LorbeRel.Core.Contracts.Enums;

namespace LorbeRel.Infrastructure.Analytics;

internal static class FendatoAnalyticsMapper
{
    /// <summary>
    /// Any value outside Dark, Light and System, such as an undefined cast integer, throws
    /// ArgumentOutOfRangeException carrying that value.
    /// </summary>
    public static BridaliaColorTheme Map(AppThemePreference value) => value switch
    {
        AppThemePreference.Dark => BridaliaColorTheme.BridaliaColorThemeDark,
        AppThemePreference.Light => BridaliaColorTheme.BridaliaColorThemeLight,
        AppThemePreference.System => BridaliaColorTheme.BridaliaColorThemeSystem,
        _ => throw new ArgumentOutOfRangeException(
            nameof(value),
            value,
            null),
    };
}
