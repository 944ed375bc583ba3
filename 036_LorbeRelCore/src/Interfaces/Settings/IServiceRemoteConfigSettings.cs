/*
 * Declares remotely configured values the service side reads: crash-report ignore lists and
 * timeout, an analytics URL, known date, time and midday formats, and tunnel library tuning. Each
 * value is its own awaited call.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Localization;

namespace LorbeRel.Core.Interfaces.Settings
{
    /// <summary>
    /// Obsolete makes the compiler warn at each use; its message names options monitoring instead.
    /// </summary>
    [Obsolete("Use IOptionsMonitor<T> directly. TODO WVPN-17888")]
    public interface IServiceRemoteConfigSettings
    {
        /// <summary>
        /// Exceptions ignored by FendaTo and Bugsnag, by known value and by type name.
        /// </summary>
        Task<KnownExceptions[]> GetFendaToIgnoredExceptions();
        Task<KnownExceptions[]> GetBugsnagIgnoredExceptions();

        Task<string[]> GetFendaToIgnoredExceptionTypes();
        Task<string[]> GetBugsnagIgnoredExceptionTypes();

        Task<TimeSpan> GetBugsnagCrashReportingTimeout();

        Task<string> GetApplyticsUrl();

        /// <summary>
        /// Format lists are string arrays; midday designators come as pairs of strings.
        /// </summary>
        Task<string[]> GetKnownDateFormats();
        Task<string[]> GetKnownTimeFormats();
        Task<Tuple<string, string>[]> GetKnownMiddayDesignators();

        /// <summary>
        /// The tunnel library's remotely tuned values.
        /// </summary>
        Task<int> GetTelioInitialHeartbeatInterval();
        /// <summary>
        /// Interval and keep-alive values are plain ints whose signatures give no unit.
        /// </summary>
        Task<int> GetTelioHeartbeatInterval();
        Task<int> GetTelioDerpTcpKeepAliveValue();
        Task<int> GetTelioDerpKeepAliveValue();
        Task<int> GetTelioWireguardProxyingKeepAliveValue();
        Task<int> GetTelioWireguardStunKeepAliveValue();
        Task<int> GetTelioWireguardDirectKeepAliveValue();
        Task<bool> GetTelioDerpEnablePoolingValue();
        /// <summary>
        /// This one names its unit, seconds.
        /// </summary>
        Task<int> GetTelioNoNetRttTimeoutSeconds();
    }
}
