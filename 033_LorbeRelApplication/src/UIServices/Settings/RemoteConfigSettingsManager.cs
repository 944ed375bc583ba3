/*
 * Answers the UI's questions about remotely configured values, mostly links, by reading the
 * current remote config snapshot on every call and wrapping the result in an already completed
 * task. Plain values are returned as stored. Localized links are JSON maps from culture to link,
 * resolved against the user's culture from app settings. Other links get a language parameter
 * added. Each parsing path falls back in a fixed order (remote value, then a built-in default,
 * then an empty or raw value) and logs most failures. Exception ignore lists and checkout
 * parameters follow the same remote-then-default pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BrareVan.Infrastructure.Settings.Options.Localized;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;
using LorbeRel.Infrastructure.Settings;
using LorbeRel.Shared;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Consts = LorbeRel.Core.Common.Consts;

namespace LorbeRel.Application.UIServices.Settings;

/// <summary>
/// Remote config settings manager - UI services
/// </summary>
[Obsolete("Use IOptionsMonitor<T> directly. TODO WVPN-17888")]
public class RemoteConfigSettingsManager(IOptionsMonitor<AppSettings> appSettings, IOptionsMonitor<RemoteConfigDto> remoteConfig, ILogger<RemoteConfigSettingsManager> logger) : IRemoteConfigSettingsManager, IBlockedDomainSettings
{
    /// <summary>
    /// App settings supply the user's culture. It is read through CurrentValue at each lookup, so a
    /// language change applies from the next call.
    /// </summary>
    private readonly IOptionsMonitor<AppSettings> _appSettings = appSettings;
    /// <summary>
    /// Every getter reads CurrentValue instead of caching it, so reloaded remote config is seen
    /// without rebuilding this object.
    /// </summary>
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig = remoteConfig;
    private readonly ILogger<RemoteConfigSettingsManager> _logger = logger;

    /// <summary>
    /// Getters like this do no work of their own. The completed task only satisfies the
    /// asynchronous interface.
    /// </summary>
    public Task<int> GetMapClusterConfigExpirationInDays()
        => Task.FromResult(_remoteConfig.CurrentValue.MapClusterConfigExpirationInDays);

    public Task<int> GetMapClusterConfigDownloadTimeoutInSeconds()
        => Task.FromResult(_remoteConfig.CurrentValue.MapClusterConfigDownloadTimeoutInSeconds);

    public Task<bool> TrustPassEnabled()
        => Task.FromResult(_remoteConfig.CurrentValue.TrustPassEnabled);

    public Task<int> RecommendedServersTimeout()
        => Task.FromResult(_remoteConfig.CurrentValue.RecommendedServersTimeoutSeconds);

    public Task<int> GetGrpcRetryCount()
        => Task.FromResult(_remoteConfig.CurrentValue.GrpcRetryCount);

    /// <summary>
    /// The remote link gets a language parameter. If that throws, the constant default is used
    /// instead, with the same parameter added when possible.
    /// </summary>
    public Task<string> GetCheckoutUcpUrl()
        => GetValueWithLocalizationParameter(_remoteConfig.CurrentValue.CheckoutUcp, Consts.DefaultCheckoutUcpUrl);

    public Task<string> GetMySubscriptionUrl()
        => GetValueWithLocalizationParameter(_remoteConfig.CurrentValue.MySubscriptionGeneralUrl, Consts.MySubsciptionUrl);

    public Task<string> GetCCDetailsWithReplaceValue()
        => GetValueWithLocalizationParameter(_remoteConfig.CurrentValue.LorbeRelCcdetails, Consts.CCDetailsUrl);

    public Task<string> GetRemoteMapName()
        => Task.FromResult(_remoteConfig.CurrentValue.RemoteMapName);

    public Task<TimeSpan> GetBugsnagCrashReportingTimeout()
        => Task.FromResult(_remoteConfig.CurrentValue.BugsnagCrashReportingTimeout);

    public Task<TimeSpan> GetCurrentProcessMonitoringInterval()
        => Task.FromResult(_remoteConfig.CurrentValue.CurrentProcessMonitoringInterval);

    public Task<TimeSpan> GetExpiredCreditCardCheckInterval()
        => Task.FromResult(_remoteConfig.CurrentValue.ExpiredCreditCardCheckInterval);

    public Task<Dictionary<string, string>> GetDefaultCheckoutUrlParams()
    {
        // The remote JSON object is tried first, then the built-in constant, then an empty
        // dictionary. A parse that fails, or JSON that is the literal null, yields null and moves
        // on to the next source, so the result is never null.
        var remoteValues = _remoteConfig.CurrentValue.CheckoutUrlParams;
        var localValues = ParseCheckoutUrlParams(remoteValues)
            ?? ParseCheckoutUrlParams(Consts.DefaultCheckoutUrlParams)
            ?? [];
        return Task.FromResult(localValues);
    }

    public Task<string[]> WhitelistedDomains()
    {
        try
        {
            // A null split result becomes an empty array.
            return Task.FromResult(_remoteConfig.CurrentValue.WhitelistedNotificationDomains.GetStringArray() ?? []);
        }
        catch
        {
            // Any failure while reading or splitting the whitelist gives an empty array, and
            // nothing is logged.
            return Task.FromResult<string[]>([]);
        }
    }

    public Task<ulong> GetUpdaterPollIntervalInMinutes()
    => Task.FromResult(_remoteConfig.CurrentValue.UpdaterPollIntervalInMinutes);

    public Task<string> GetApplyticsAddress()
        => Task.FromResult(_remoteConfig.CurrentValue.AnalyticsEndpoint);

    public Task<string[]> GetBlockedDomains()
    {
        try
        {
            // A missing remote value or a null split result falls back to the built-in blocked
            // list.
            return Task.FromResult(_remoteConfig.CurrentValue.BlockedEndpoints?.GetStringArray()
                ?? Consts.DefaultBlockedDomains);
        }
        catch (Exception ex)
        {
            // A thrown error is logged and gives the same built-in list, so callers always receive
            // an array.
            _logger.LogError(ex, "Failed to retrieve/parse blocked endpoints");
            return Task.FromResult(Consts.DefaultBlockedDomains);
        }
    }

    /// <summary>
    /// The crash reporting and FendaTo ignore lists share the same parsing helpers and differ only
    /// in the remote key they read.
    /// </summary>
    public Task<KnownExceptions[]> GetCrashReportingIgnoredExceptions()
        => Task.FromResult(GetIgnoredExceptions(_remoteConfig.CurrentValue.ErrorsToIgnoreBugsnag));

    public Task<string[]> GetCrashReportingIgnoredExceptionTypes()
        => Task.FromResult(GetIgnoredExceptionTypes(_remoteConfig.CurrentValue.ExceptionTypesToIgnoreBugsnag));

    public Task<KnownExceptions[]> GetFendaToIgnoredExceptions()
        => Task.FromResult(GetIgnoredExceptions(_remoteConfig.CurrentValue.ErrorsToIgnoreFendaTo));

    public Task<string[]> GetFendaToIgnoredExceptionTypes()
        => Task.FromResult(GetIgnoredExceptionTypes(_remoteConfig.CurrentValue.ExceptionTypesToIgnoreFendaTo));

    public Task<string> GetAndroidAppUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.UpsellAndroidAppUrl);

    public Task<string> GetIosAppUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.UpsellIosAppUrl);

    /// <summary>
    /// These use the localized option's current value when it is present, and parse the constant
    /// JSON map only when it is null. No catch surrounds that parse, so a parse failure reaches the
    /// caller.
    /// </summary>
    public Task<string> GetReferAFriendFaqUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.ReferAFriendFaqLink.GetCurrent() ?? DeserializeLocalizedUrls(Consts.ReferAFriendFaqLink));

    /// <summary>
    /// The fallback here is an inline JSON map from culture to link, resolved the same way as the
    /// constant maps.
    /// </summary>
    public Task<string> GetReferAFriendTermsOfServiceUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.SettingsTermsOfServiceUrlLocalized.GetCurrent() ?? DeserializeLocalizedUrls(@"{ ""en-US"":""https://my.account.example/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""de-DE"":""https://my.account.example/de/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""es-ES"":""https://my.account.example/es/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""fr-FR"":""https://my.account.example/fr/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""it-IT"":""https://my.account.example/it/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""ja-JP"":""https://my.account.example/ja/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""nl-NL"":""https://my.account.example/nl/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""pl-PL"":""https://my.account.example/pl/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""pt-BR"":""https://my.account.example/pt/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""sv-SE"":""https://my.account.example/sv/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""zh-CN"":""https://my.account.example/zh/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"", ""zh-TW"":""https://my.account.example/zh/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service"" }"));

    public Task<string> GetBrowserAppUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.UpsellBrowserExtensionUrl.GetCurrent() ?? DeserializeLocalizedUrls(Consts.BrowserExtensionDefaultUrl));

    /// <summary>
    /// The link is parsed as a culture-to-link map with layered fallback, as described on
    /// ResolveLocalizedUrlByKey.
    /// </summary>
    public Task<string> GetSupportUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelSupport, Consts.SupportDefaultURL);

    public Task<string> GetScreenshotTutorialUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelScreenshotTutorial, Consts.ScreenshotTutorialURL);

    public Task<string> GetAccountSettingsPageUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.LorbeRelAccountSettings.GetCurrent() ?? DeserializeLocalizedUrls(Consts.AccountSettingsPageDefaultUrl));

    public Task<string> GetSocialMediaRedirectUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.SocialMediaRedirectUrl.GetCurrent() ?? DeserializeLocalizedUrls(Consts.SocialMediaRedirectUrl));

    public Task<string> MFAUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.MfaGeneralUrlWithReplaceValue, Consts.DefaultMfaUrl);

    public Task<string> GetThreatProtectionPrivacyPolicyUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.ThreatProtectionPrivacyPolicyUrlLocalized, Consts.ThreatProtectionPrivacyPolicyUrl);

    public Task<string> GetBillingAlertUrl()
        => GetValueWithLocalizationParameter(_remoteConfig.CurrentValue.LorbeRelBillingAlertUrl, Consts.DefaultBillingAlertUrl);

    public Task<string> GetDedicatedIpUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelDedicatedIpUpsellUrl, Consts.DedicatedIpUpsellUrl);

    public Task<string> GetDedicatedIpDashboardUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelDedicatedIpDashboardUrl, Consts.DedicatedIpDashboardUrl);

    public Task<string> GetDedicatedServersGetHelpUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelDedicatedServersGetHelpUrl, Consts.DedicatedServersGetHelpUrl);

    public Task<string> GetDedicatedServersLearnMoreUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelDedicatedServersLearnMoreUrl, Consts.DedicatedServersLearnMoreUrl);

    public Task<string> GetEnsSessionLimitLearnMoreUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelEnsSessionLimitLearnMoreUrl, Consts.EnsSessionLimitLearnMoreUrl);

    /// <summary>
    /// Links like this are returned raw, with no culture resolution, language parameter or
    /// fallback.
    /// </summary>
    public Task<string> GetPostQuantumCryptographySettingLearnMoreUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.PostQuantumCryptographySettingLearnMoreUrl);

    public Task<string> GetSupportCenterLogInIssuesUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.SupportCenterLogInIssuesUrl, Consts.SupportCenterLogInIssuesUrl);

    public Task<string> GetSupportCenterCantSignUpUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.SupportCenterCantSignUpUrl, Consts.SupportCenterCantSignUpUrl);

    public Task<string> GetDarkWebMonitorUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelDarkWebMonitorFeatureUrl, string.Empty);

    public Task<string> GetMeshnetUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelMeshnetFeatureUrl, string.Empty);

    /// <summary>
    /// The Meshnet "learn more" page: the same link as GetMeshnetUrl.
    /// </summary>
    public Task<string> GetLearnMoreAboutMeshnetUrl()
        => GetMeshnetUrl();

    public Task<string> GetEvriLixUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.UpsellLockerUrl, string.Empty);

    public Task<string> GetRalreRaUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.UpsellRalreRaUrl, ConstResources.RalreRaDefaultUrl);

    public Task<string> GetNewRalreRaUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.UpsellNewRalreRaUrl);

    public Task<string> GetRalreRaLoginUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.LoginRalreRaUrl);

    public Task<string> GetP2PTrafficUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.LorbeRelP2PTraffic, string.Empty);

    public Task<string> GetThreatProtectionAboutUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.ThreatProtectionAboutUrlLocalized, string.Empty);

    public Task<string> GetThreatProtectionTermsOfServiceUrl()
        => ResolveLocalizedUrlByKey(_remoteConfig.CurrentValue.ThreatProtectionTermsOfServiceUrlLocalized, ConstResources.ThreatProtectionTermsOfServiceURL);

    public Task<int> GetMobilePromoShowDelay()
        => Task.FromResult(_remoteConfig.CurrentValue.UpsellMobilePromoShowDelay);

    public Task<string> GetEvriLixLearnMoreUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.EvriLixLearnMoreUrl);

    public Task<string> GetEvriLixOpenCloudUtm()
        => Task.FromResult(_remoteConfig.CurrentValue.EvriLixOpenCloudUtm);

    public Task<string> GetEvriLixAddFilesUtm()
        => Task.FromResult(_remoteConfig.CurrentValue.EvriLixAddFilesUtm);

    public Task<string> GetEvriLixNoPasswordsUtm()
        => Task.FromResult(_remoteConfig.CurrentValue.EvriLixNoPasswordsUtm);

    public Task<string> GetEvriLixDataStoredUtm()
        => Task.FromResult(_remoteConfig.CurrentValue.EvriLixDataStoredUtm);

    public Task<string> GetEvriLixCloudUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.EvriLixCloudUrl);

    public Task<string> GetCalsaTraUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.CalsaTraUrl);

    public Task<string> GetSailyUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.SailyUrl);

    public Task<string> GetSailyDownloadUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.SailyDownloadUrl);

    public Task<string> GetRalreRaDownloadUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.RalreRaDownloadUrl);

    public Task<string> GetThreatProtectionWebAboutMalwareUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.ThreatProtectionWebAboutMalwareUrl);

    public Task<string> GetThreatProtectionWebAboutTrackersUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.ThreatProtectionWebAboutTrackersUrl);

    public Task<string> GetThreatProtectionWebAboutAdsUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.ThreatProtectionWebAboutAdsUrl);

    public Task<string> GetThreatProtectionWebAboutTrimmerUrl()
        => Task.FromResult(_remoteConfig.CurrentValue.ThreatProtectionWebAboutTrimmerUrl);

    /// <summary>
    /// Tries, in order, the remote JSON map, the default JSON map, and then the default string
    /// unchanged. Any exception moves on to the next step and is logged; this includes invalid JSON
    /// and a map missing the fallback culture key. Example: a remote value of {bad throws, and the
    /// default map then resolves for the user's culture.
    /// </summary>
    private Task<string> ResolveLocalizedUrlByKey(string valueFromConfig, string defaultLocalizedUrl)
    {
        try // From remote config
        {
            // The map may also produce an empty string without throwing, when it parses to null or
            // has no entries. That result is returned as is and does not trigger the default.
            return Task.FromResult(DeserializeLocalizedUrls(valueFromConfig));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error deserializing localized urls from remote config");

            try // From default values
            {
                return Task.FromResult(DeserializeLocalizedUrls(defaultLocalizedUrl));
            }
            catch (Exception innerEx)
            {
                _logger.LogError(innerEx, "Error deserializing localized urls from default values");
                return Task.FromResult(defaultLocalizedUrl);
            }
        }
    }

    /// <summary>
    /// Gives non-localized links the same two-step fallback. The remote link with a language
    /// parameter comes first, then the default with one, then the default unchanged. The first
    /// error log includes the remote value so it can be inspected.
    /// </summary>
    private Task<string> GetValueWithLocalizationParameter(string valueFromConfig, string defaultUrl)
    {
        try
        {
            return Task.FromResult(AddLocalizationParameterToValue(valueFromConfig));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error deserializing url from remote config, value {Value}", valueFromConfig);

            try // From Consts
            {
                return Task.FromResult(AddLocalizationParameterToValue(defaultUrl));
            }
            catch (Exception innerEx)
            {
                _logger.LogError(innerEx, "Error adding localization parameter to default url");
                return Task.FromResult(defaultUrl);
            }
        }
    }

    private string AddLocalizationParameterToValue(string link)
    {
        // This uses the two-letter ISO code from app settings, whereas DeserializeLocalizedUrls
        // looks up entries by LocalizationCulture.
        var language = _appSettings.CurrentValue.LocalizationCultureTwoLetterIso;
        return link.AddNonEmptyParameterToLink("language", language);
    }

    /// <summary>
    /// Parses a JSON object whose keys are cultures and picks the entry for the user's culture.
    /// Example: with culture fr-FR and keys en-US and fr-FR, the fr-FR link is returned. With
    /// culture ko-KR, which the map lacks, the entry keyed by the description of
    /// LocalizationLanguage.en_US is used instead.
    /// </summary>
    private string DeserializeLocalizedUrls(string urlsDataString)
    {
        var userSelectedLocale = _appSettings.CurrentValue.LocalizationCulture;

        // Invalid JSON throws here. Each caller decides whether to catch it.
        var urlsDataDictionary = JsonSerializer.Deserialize<Dictionary<string, string>>(urlsDataString);
        if (urlsDataDictionary is null || urlsDataDictionary.Count == 0)
        {
            return string.Empty;
        }

        if (!urlsDataDictionary.TryGetValue(userSelectedLocale, out var url))
        {
            // If the map also lacks this fallback key, the Dictionary indexer throws
            // KeyNotFoundException.
            return urlsDataDictionary[LocalizationLanguage.en_US.GetDescription()];
        }

        return url;
    }

    /// <summary>
    /// Returns null on a parse error, so the caller's ?? chain can try the next source.
    /// </summary>
    private Dictionary<string, string>? ParseCheckoutUrlParams(string dictionaryValues)
    {
        try
        {
            return JsonSerializer.Deserialize<Dictionary<string, string>>(dictionaryValues);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to parse dictionary {dictionaryValues}", dictionaryValues);
            return null;
        }
    }

    private KnownExceptions[] GetIgnoredExceptions(string stringValue)
    {
        // Null is treated like blank.
        var remoteExceptions = stringValue ?? string.Empty;
        if (string.IsNullOrWhiteSpace(remoteExceptions))
        {
            // Blank remote config means the default list is used.
            return KnownExceptionsDefaults.DefaultIgnoredKnownExceptions;
        }

        // Example: a list whose entries all become Undefined is filtered down to an empty array.
        // That array is non-null, so it is used instead of the defaults.
        return ParseKnownExceptions(remoteExceptions)
            ?? KnownExceptionsDefaults.DefaultIgnoredKnownExceptions;
    }

    /// <summary>
    /// The input is expected to be a JSON array of type name strings.
    /// </summary>
    private string[] GetIgnoredExceptionTypes(string stringValue)
    {
        var remoteExceptions = stringValue ?? string.Empty;
        if (string.IsNullOrWhiteSpace(remoteExceptions))
        {
            // Blank input is logged at error level and replaced by the defaults.
            return LogErrorReturnDefaultExceptionTypes(remoteExceptions, "retrieve");
        }

        // Unparsable JSON, or a JSON null literal, also yields the defaults.
        return ParseExceptionTypes(remoteExceptions)
            ?? KnownExceptionsDefaults.DefaultIgnoredExceptionTypes;
    }

    private string[] LogErrorReturnDefaultExceptionTypes(string configKey, string errorType)
    {
        _logger.LogError("Failed to {errorType} {configKey} exceptions. Fallback value will be used.", errorType, configKey);
        return KnownExceptionsDefaults.DefaultIgnoredExceptionTypes;
    }

    private KnownExceptions[]? ParseKnownExceptions(string remoteExceptions)
    {
        try
        {
            // Entries equal to Undefined are removed after conversion. Any exception gives null,
            // so the caller falls back to the defaults.
            return remoteExceptions.GetEnumArray(KnownExceptions.Undefined)
                .Where(x => x != KnownExceptions.Undefined)
                .ToArray();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to parse {remoteExceptions}.", remoteExceptions);
            return null;
        }
    }

    private string[]? ParseExceptionTypes(string remoteExceptions)
    {
        try
        {
            // A JSON null literal deserializes to null without an exception, and the caller treats
            // that the same as a parse failure.
            return JsonSerializer.Deserialize<string[]>(remoteExceptions);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to parse {RemoteExceptions}", remoteExceptions);
            return null;
        }
    }
}
