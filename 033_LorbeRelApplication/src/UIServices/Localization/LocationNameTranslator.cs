/*
 * Turns country, city and subdivision codes into names in the current UI culture, and uses the
 * caller's fallback name whenever no translation exists. An empty code goes straight to the
 * fallback, with no lookup and no report. A missing translation is reported as an error on every
 * call and then also falls back. FallbackNameGuard turns a null fallback into an empty string, so
 * callers never get null.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Localization;

namespace LorbeRel.Application.UIServices.Localization;

public sealed class LocationNameTranslator : ILocationNameTranslator
{
    private readonly LocationNamesResource _resource;
    private readonly ILogger<LocationNameTranslator> _logger;

    public LocationNameTranslator(LocationNamesResource resource, ILogger<LocationNameTranslator> logger)
    {
        _resource = resource;
#pragma warning disable CA1848
        _logger = logger;
#pragma warning restore CA1848
    }

    public string Country(string countryCode, string fallback)
    {
        if (string.IsNullOrEmpty(countryCode))
        {
            return FallbackNameGuard(fallback);
        }

        return Translate(LocationTranslationKeys.Country(countryCode), fallback);
    }

    public string City(string cityCode, string fallback)
    {
        if (string.IsNullOrEmpty(cityCode))
        {
            return FallbackNameGuard(fallback);
        }

        return Translate(LocationTranslationKeys.City(cityCode), fallback);
    }

    public string Subdivision(string countryCode, string subdivisionCode, string fallback)
    {
        if (string.IsNullOrEmpty(countryCode) || string.IsNullOrEmpty(subdivisionCode))
        {
            return FallbackNameGuard(fallback);
        }

        return Translate(LocationTranslationKeys.Subdivision(countryCode, subdivisionCode), fallback);
    }

    private string Translate(string key, string fallback)
    {
        var culture = _resource.CurrentCulture;
        // The culture is read once and used for both the lookup and the error report, so the
        // report names the culture that was actually tried.
        var translatedName = _resource.Lookup(key, culture);

        // An empty translation counts as missing, the same as null.
        if (!string.IsNullOrEmpty(translatedName))
        {
            return translatedName;
        }

        // A missing translation degrades display to the Core API name but must stay visible in
        // telemetry to detect core-api name set changes.
        _logger.LogErrorReport(
            new MissingLocationTranslationException(key, culture.Name),
            "Location name is not translated; showing the Core API name instead.");

        return FallbackNameGuard(fallback);
    }

    private static string FallbackNameGuard(string fallback) => fallback ?? string.Empty;
}
