/*
 * Builds the resource keys for location names by putting a type word before the codes converted to
 * PascalCase.
 */
using System;
using System.Linq;

namespace LorbeRel.Application.UIServices.Localization;

public static class LocationTranslationKeys
{
    private static readonly char[] _separators = "_-".ToCharArray();

    // Dynamic lookup by design, unlike the translator's generated Translations class.
    public static string Country(string countryCode) => $"Country{Pascal(countryCode)}";

    public static string City(string cityCode) => $"City{Pascal(cityCode)}";

    public static string Subdivision(string countryCode, string subdivisionCode)
        => $"Subdivision{Pascal(countryCode)}{Pascal(subdivisionCode)}";

    /// <summary>
    /// Splits on '_' and '-', drops empty parts, and capitalizes each part's first letter while
    /// lowercasing the rest. For example, Subdivision("US", "new-york") gives
    /// "SubdivisionUsNewYork".
    /// </summary>
    private static string Pascal(string value)
    {
        return string.Concat(value
            .Split(_separators, StringSplitOptions.RemoveEmptyEntries)
            .Select(part => char.ToUpperInvariant(part[0]) + part.Substring(1).ToLowerInvariant()));
    }
}
