/*
 * Decides whether the promotional onboarding applies to this user: the promotional feature flag
 * must be on, and the user's country code must be among the configured promotion countries. The
 * location lookup is awaited for at most a timeout, three seconds unless the internal constructor
 * supplies another. A timeout maps to the country code "unknown".
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.IP;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

public class PromotionOnboardingAvailabilityProvider : IPromotionOnboardingAvailabilityProvider
{
    private static readonly TimeSpan _defaultLocationWaitTimeout = TimeSpan.FromSeconds(3);

    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILocationProvider _locationProvider;
    private readonly ILogger<PromotionOnboardingAvailabilityProvider> _logger;
    private readonly TimeSpan _locationWaitTimeout;

    public PromotionOnboardingAvailabilityProvider(
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILocationProvider locationProvider,
        ILogger<PromotionOnboardingAvailabilityProvider> logger)
        : this(featureConfig, locationProvider, logger, _defaultLocationWaitTimeout)
    {
    }

    internal PromotionOnboardingAvailabilityProvider(
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILocationProvider locationProvider,
        ILogger<PromotionOnboardingAvailabilityProvider> logger,
        in TimeSpan locationWaitTimeout)
    {
        _featureConfig = featureConfig;
        _locationProvider = locationProvider;
        _logger = logger;
        _locationWaitTimeout = locationWaitTimeout;
    }

    public async Task<bool> IsPromotionOnboardingAvailableAsync(CancellationToken ct)
    {
        // With the flag off, false is returned without waiting for location.
        bool isAvailable = _featureConfig.CurrentValue.IsOnboardingPromotionalEnabled;

        if (isAvailable)
        {
            string currentUserCountryCode = await WaitForLocationAsync(ct).ConfigureAwait(false);
            isAvailable = IsAllowedForCountry(currentUserCountryCode);
        }

        return isAvailable;
    }

    private async Task<string> WaitForLocationAsync(CancellationToken ct)
    {
        try
        {
            await _locationProvider.WaitForLocationReady(_locationWaitTimeout, ct).ConfigureAwait(false);
            return _locationProvider.CurrentLocation.CountryCode;
        }
        catch (TimeoutException)
        {
            // Only TimeoutException is caught; cancellation and other errors propagate to the
            // caller.
            _logger.LogDebug("Location was not resolved in time; fall back to the unknown location.");
            // "unknown" then passes IsAllowedForCountry only if the configured codes match it.
            return "unknown";
        }
    }

    private bool IsAllowedForCountry(string countryCode)
    {
        // Null or whitespace codes are rejected; otherwise the check ignores case under the
        // current culture, so "de" matches "DE".
        return !string.IsNullOrWhiteSpace(countryCode) &&
               _featureConfig.CurrentValue.PromotionOnboardingCountriesCodes.Contains(countryCode, StringComparison.CurrentCultureIgnoreCase);
    }
}
