/*
 * Passes ICrashReportingClient calls to the Bugsnag wrapper after three filters, checked in order.
 * A report is dropped when the feature flag is off, when the exception's short type name is on an
 * ignore list re-read from remote config on each report, or when the same exception was already
 * sent in the last five minutes. Both public methods finish their work before returning a
 * completed task. The fatal path also flushes pending deliveries until the caller's deadline.
 * Duplicates are found through a MemoryCache keyed by a hash of type, message and stack trace; a
 * lock makes the check and the insert one step.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Text.Json;
using System.Threading.Tasks;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Errors;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.CrashReporting.BugsnagCrashReporting
{
    public class BugsnagCrashReportingClient : ICrashReportingClient
    {
        /// <summary>
        /// Metadata category for additionalInfo; because it is non-empty, AddMetadata stores the
        /// info rather than clearing all metadata.
        /// </summary>
        private const string AdditionalInfoCategory = "ADDITIONAL INFO";

        private readonly IBugsnagCrashReporting _bugsnagCrashReporting;
        private readonly ILogger<BugsnagCrashReportingClient> _logger;
        private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        /// <summary>
        /// Length of the duplicate-suppression window; each cache entry expires this long after it
        /// was first recorded.
        /// </summary>
        private readonly TimeSpan _exceptionTimeout;
        private readonly MemoryCache _cache;
        private readonly object _lock;

        /// <summary>
        /// Starts empty and is replaced on every report that passes the feature flag check.
        /// </summary>
        private IEnumerable<string> _bugsnagIgnoredExceptionTypes;

        public BugsnagCrashReportingClient(
            IBugsnagCrashReporting bugsnagCrashReporting,
            ILogger<BugsnagCrashReportingClient> logger,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
        {
            _bugsnagCrashReporting = bugsnagCrashReporting;
            _logger = logger;
            _featureConfig = featureConfig;
            _remoteConfig = remoteConfig;
            _exceptionTimeout = TimeSpan.FromMinutes(5);
            _cache = new MemoryCache("RecentlyReportedExceptions");
            _lock = new object();
            _bugsnagIgnoredExceptionTypes = Array.Empty<string>();
        }

        public Task SendException(
            Exception exception,
            Dictionary<string, object> additionalInfo)
        {
             SendReport(
                 exception,
                 additionalInfo,
                 markExceptionAsHandled: true);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The flush gets whatever time is left until the deadline, never less than zero. With the
        /// deadline 3 s away it waits up to 3 s; with the deadline passed it waits zero.
        /// </summary>
        public Task SendFatalException(
            Exception exception,
            Dictionary<string, object> additionalInfo,
            DateTimeOffset deadline)
        {
             SendReport(
                 exception,
                 additionalInfo,
                 markExceptionAsHandled: false);

            TimeSpan remaining = deadline - DateTimeOffset.UtcNow;
            _bugsnagCrashReporting.Flush(remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero);

            return Task.CompletedTask;
        }

        private void SendReport(
            Exception exception,
            Dictionary<string, object> additionalInfo,
            bool markExceptionAsHandled)
        {
            // The deduplication check comes last, so ignored exceptions never enter the cache and
            // cannot block a later, reportable one.
            if (!_featureConfig.CurrentValue.BugsnagCrashReportingEnabled)
            {
                return;
            }

            UpdateBugsnagIgnoredExceptionTypes();
            if (ShouldSkipReporting(exception))
            {
                return;
            }

            if (WasRecentlyReported(exception))
            {
                return;
            }

             _bugsnagCrashReporting.SendException(
                exception,
                AdditionalInfoCategory,
                additionalInfo,
                markExceptionAsHandled);
        }

        private bool ShouldSkipReporting(Exception exception)
        {
            // Matches on Type.Name without the namespace, with exact, case-sensitive string
            // equality. An entry "TaskCanceledException" would therefore match that type in any
            // namespace.
            if (_bugsnagIgnoredExceptionTypes.Contains(exception.GetType().Name))
            {
                _logger.LogInformation(
                    "Exception of type '{ExceptionToSend}' not reported to bugsnag due to being ignored",
                    exception.GetType().Name);
                return true;
            }

            return false;
        }

        private void UpdateBugsnagIgnoredExceptionTypes()
        {
            // Falls back to the defaults when parsing fails, when the JSON is the literal null, or
            // when the setting itself is null (Deserialize throws on it). A valid "[]" gives an
            // empty list, so nothing is ignored.
            _bugsnagIgnoredExceptionTypes =
                ParseExceptionTypes(_remoteConfig.CurrentValue.ThreatProtectionErrorsToIgnoreBugsnag) ??
                KnownExceptionsDefaults.DefaultIgnoredExceptionTypes;

             _logger.LogInformation(
                "Crash reporting ignored exception types '{BugsnagIgnoredExceptionTypes}'",
                string.Join(", ", _bugsnagIgnoredExceptionTypes));
        }

        private string[]? ParseExceptionTypes(string remoteExceptions)
        {
            try
            {
                return JsonSerializer.Deserialize<string[]>(remoteExceptions);
            }
            catch (Exception jsonDeserializationException)
            {
                _logger.LogWarning(
                    jsonDeserializationException,
                    "Failed to parse '{RemoteExceptions}'", remoteExceptions);
                return null;
            }
        }

        /// <summary>
        /// Only a miss inserts the key, with an absolute expiry five minutes ahead. The first
        /// occurrence is sent, and repeats inside the window are suppressed without extending it.
        /// </summary>
        private bool WasRecentlyReported(Exception exception)
        {
            string key = GetExceptionCacheKey(exception);
            var now = DateTimeOffset.UtcNow;

            lock (_lock)
            {
                if (_cache.Contains(key))
                {
                    return true;
                }

                _cache.Set(key, now, now.Add(_exceptionTimeout));
                return false;
            }
        }

        /// <summary>
        /// Hashing keeps the key at a fixed length ("ex_" plus 64 hex characters) however long the
        /// message and stack are. An exception that was never thrown has a null StackTrace, so only
        /// its type and message tell it apart.
        /// </summary>
        private static string GetExceptionCacheKey(Exception exception)
        {
            string fullKey =
                $"{exception.GetType().FullName}|{exception.Message}|{exception.StackTrace}";
            var hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(fullKey));
            return "ex_" + Convert.ToHexString(hash);
        }
    }
}
