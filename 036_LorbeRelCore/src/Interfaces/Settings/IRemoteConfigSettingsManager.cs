/*
 * Declares the application's remotely configured values as separate awaited getters: checkout and
 * account links, crash-report ignore lists and timeout, polling and check intervals, map cluster
 * limits, and product and help links. Units differ by member: some come as TimeSpan, others as int
 * or ulong counts whose unit only the name gives.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;

namespace LorbeRel.Core.Interfaces.Settings
{
    /// <summary>
    /// The Obsolete attribute makes the compiler warn at each use; its message directs new code to
    /// options monitoring.
    /// </summary>
    [Obsolete("Use IOptionsMonitor<T> directly. TODO WVPN-17888")]
    public interface IRemoteConfigSettingsManager
    {
        /// <summary>
        /// Checkout link parameters arrive as a mutable string-to-string Dictionary.
        /// </summary>
        Task<Dictionary<string,string>>GetDefaultCheckoutUrlParams();

        Task<string> GetMySubscriptionUrl();

        Task<bool> TrustPassEnabled();

        /// <summary>
        /// The recommended servers timeout is a plain int with no unit in the signature.
        /// </summary>
        Task<int> RecommendedServersTimeout();

        Task<int> GetGrpcRetryCount();

        Task<string> GetApplyticsAddress();

        Task<string> GetCheckoutUcpUrl();

        Task<string> MFAUrl();

        Task<TimeSpan> GetBugsnagCrashReportingTimeout();

        Task<TimeSpan> GetCurrentProcessMonitoringInterval();

        Task<string> GetSupportUrl();

        Task<string> GetScreenshotTutorialUrl();

        Task<string> GetThreatProtectionPrivacyPolicyUrl();

        /// <summary>
        /// Ignore lists come two ways: known exception values, and type names as strings.
        /// </summary>
        Task<KnownExceptions[]> GetCrashReportingIgnoredExceptions();

        Task<string[]> GetCrashReportingIgnoredExceptionTypes();

        Task<KnownExceptions[]> GetFendaToIgnoredExceptions();
        Task<string[]> GetFendaToIgnoredExceptionTypes();
        /// <summary>
        /// A ulong minute count, not a TimeSpan, unlike the check interval below.
        /// </summary>
        Task<ulong> GetUpdaterPollIntervalInMinutes();
        Task<string> GetBillingAlertUrl();
        Task<string> GetCCDetailsWithReplaceValue();
        Task<string> GetRemoteMapName();
        Task<TimeSpan> GetExpiredCreditCardCheckInterval();
        /// <summary>
        /// Map cluster limits are ints: expiry in days, download timeout in seconds.
        /// </summary>
        Task<int> GetMapClusterConfigExpirationInDays();
        Task<int> GetMapClusterConfigDownloadTimeoutInSeconds();
        Task<string> GetDedicatedIpUrl();
        Task<string> GetDedicatedIpDashboardUrl();
        /// <summary>
        /// Help and product links follow, each a separate string.
        /// </summary>
        Task<string> GetPostQuantumCryptographySettingLearnMoreUrl();
        Task<string> GetSupportCenterLogInIssuesUrl();
        Task<string> GetSupportCenterCantSignUpUrl();
        Task<string> GetDedicatedServersGetHelpUrl();
        Task<string> GetDedicatedServersLearnMoreUrl();
        Task<string> GetEnsSessionLimitLearnMoreUrl();
        Task<string> GetAccountSettingsPageUrl();
        Task<string> GetAndroidAppUrl();
        Task<string> GetIosAppUrl();
        Task<string> GetBrowserAppUrl();
        /// <summary>
        /// Product, feature and cross-sell links read by the application's screens and services.
        /// </summary>
        Task<string> GetDarkWebMonitorUrl();
        Task<string> GetMeshnetUrl();
        Task<string> GetLearnMoreAboutMeshnetUrl();
        Task<string> GetEvriLixUrl();
        Task<string> GetRalreRaUrl();
        Task<string> GetNewRalreRaUrl();
        Task<string> GetRalreRaLoginUrl();
        Task<string> GetP2PTrafficUrl();
        Task<string> GetThreatProtectionAboutUrl();
        Task<string> GetThreatProtectionTermsOfServiceUrl();
        /// <summary>
        /// Delay in seconds before the mobile apps promo shows.
        /// </summary>
        Task<int> GetMobilePromoShowDelay();
        Task<string> GetEvriLixLearnMoreUrl();
        /// <summary>
        /// These four getters return strings named as UTM values rather than URLs.
        /// </summary>
        Task<string> GetEvriLixOpenCloudUtm();
        Task<string> GetEvriLixAddFilesUtm();
        Task<string> GetEvriLixNoPasswordsUtm();
        Task<string> GetEvriLixDataStoredUtm();
        Task<string> GetEvriLixCloudUrl();
        Task<string> GetCalsaTraUrl();
        Task<string> GetSailyUrl();
        Task<string> GetSailyDownloadUrl();
        Task<string> GetRalreRaDownloadUrl();
        Task<string> GetThreatProtectionWebAboutMalwareUrl();
        Task<string> GetThreatProtectionWebAboutTrackersUrl();
        Task<string> GetThreatProtectionWebAboutAdsUrl();
        Task<string> GetThreatProtectionWebAboutTrimmerUrl();
    }
}
