/*
 * Wraps the location-names resx resource, which is loaded from the same assembly as Translations.
 * It exposes the shipped cultures, one for each LocalizationLanguage with a non-empty description,
 * computed once in the constructor. It also gives the culture to translate into and a lookup that
 * returns null instead of throwing when the resource manifest is missing. That failure is reported
 * at most once per instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.UIServices.Localization;

public sealed class LocationNamesResource
{
    private const string ResourceBaseName = "LorbeRel.Resources.Properties.LocationNamesTranslations";

    private readonly ILogger<LocationNamesResource> _logger;
    private readonly ResourceManager _resourceManager;

    // 0 until the first resource error is reported; guards against reporting a burst of concurrent errors.
    private int _missingResourceReported;

    public LocationNamesResource(ILogger<LocationNamesResource> logger)
    {
        _resourceManager = new ResourceManager(ResourceBaseName, typeof(Translations).Assembly);
#pragma warning disable CA1848
        _logger = logger;
#pragma warning restore CA1848
        ShippedCultures = GetShippedCultures();
    }

    public IReadOnlyList<CultureInfo> ShippedCultures { get; }

    /// <summary>
    /// Prefers the culture set on Translations, then the one from the app culture provider, then
    /// the thread's UI culture.
    /// </summary>
    public CultureInfo CurrentCulture =>
        Translations.Culture ?? AppCultureProvider.Culture ?? CultureInfo.CurrentUICulture;

    public string Lookup(string key, CultureInfo culture)
    {
        try
        {
            // ResourceManager falls back through parent cultures to the neutral resources and
            // returns null when the key is found in none of them.
            return _resourceManager.GetString(key, culture);
        }
        catch (MissingManifestResourceException exception)
        {
            ReportMissingResource(exception);
            return null;
        }
    }

    private void ReportMissingResource(MissingManifestResourceException exception)
    {
        // Exchange sets the flag and returns its old value, so only the first caller sees 0 and
        // logs; the flag is never reset.
        if (Interlocked.Exchange(ref _missingResourceReported, 1) != 0)
        {
            return;
        }

        _logger.LogErrorReport(
            exception,
            $"Location names resource '{ResourceBaseName}' could not be loaded; " +
            "all location names fall back to the Core API name.");
    }

    private static CultureInfo[] GetShippedCultures()
    {
        var cultures = new List<CultureInfo>();
        foreach (var language in Enum.GetValues<LocalizationLanguage>())
        {
            var description = language.GetDescription();
            if (!string.IsNullOrEmpty(description))
            {
                cultures.Add(new CultureInfo(description));
            }
        }

        return cultures.ToArray();
    }
}
