using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;

namespace LorbeRel.Core.Interfaces.Settings
{
    /// <summary>
    /// Remote config values such as links, intervals, ignored exceptions and map settings.
    /// </summary>
    [Obsolete("Use IOptionsMonitor<T> directly. TODO WVPN-17888")]
    public interface IRemoteConfigSettingsManager
    {
        /// <summary>
        /// Default query parameters added to checkout URLs.
        /// </summary>
        Task<Dictionary<string,string>>GetDefaultCheckoutUrlParams();

        Task<string> GetMySubscriptionUrl();

        Task<bool> TrustPassEnabled();

        Task<string> GetApplyticsAddress();

        Task<string> GetCheckoutUcpUrl();

        Task<string> MFAUrl();

        Task<TimeSpan> GetBugsnagCrashReportingTimeout();

        Task<TimeSpan> GetCurrentProcessMonitoringInterval();

        Task<string> GetSupportUrl();

        Task<string> GetScreenshotTutorialUrl();

        Task<string> GetThreatProtectionPrivacyPolicyUrl();

        Task<KnownExceptions[]> GetCrashReportingIgnoredExceptions();

        Task<string[]> GetCrashReportingIgnoredExceptionTypes();

        Task<KnownExceptions[]> GetFendaToIgnoredExceptions();
        Task<string[]> GetFendaToIgnoredExceptionTypes();
        /// <summary>
        /// Poll interval in minutes, not a TimeSpan like the other intervals.
        /// </summary>
        Task<ulong> GetUpdaterPollIntervalInMinutes();
        Task<string> GetBillingAlertUrl();
        /// <summary>
        /// Credit card details link that contains a value to replace.
        /// </summary>
        Task<string> GetCCDetailsWithReplaceValue();
        Task<string> GetRemoteMapName();
        /// <summary>
        /// How often an expired credit card is checked.
        /// </summary>
        Task<TimeSpan> GetExpiredCreditCardCheckInterval();
        /// <summary>
        /// Map cluster config lifetime in days, and its download timeout in seconds.
        /// </summary>
        Task<int> GetMapClusterConfigExpirationInDays();
        Task<int> GetMapClusterConfigDownloadTimeoutInSeconds();
        /// <summary>
        /// Dedicated IP purchase page and dashboard.
        /// </summary>
        Task<string> GetDedicatedIpUrl();
        Task<string> GetDedicatedIpDashboardUrl();
        Task<string> GetPostQuantumCryptographySettingLearnMoreUrl();
        /// <summary>
        /// Support center pages for login and sign-up problems.
        /// </summary>
        Task<string> GetSupportCenterLogInIssuesUrl();
        Task<string> GetSupportCenterCantSignUpUrl();
        Task<string> GetDedicatedServersGetHelpUrl();
        Task<string> GetDedicatedServersLearnMoreUrl();
        Task<string> GetEnsSessionLimitLearnMoreUrl();
    }
}
