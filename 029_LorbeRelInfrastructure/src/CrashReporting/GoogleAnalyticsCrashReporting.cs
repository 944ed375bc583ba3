/*
 * Posts exceptions as form-encoded events to "/appevent" through the supplied HttpClient, skipping
 * categories in an ignore list. The ignore list is loaded from IErrorHandlerSettings in the
 * constructor and optionally before each send. Sending is fire-and-forget through an async void
 * method: SendException returns before the post completes, and every failure while building or
 * posting is swallowed. LorbeRelApiException adds extra fields to the event: status, URI, VPN
 * state, response content and a request count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.CrashReporting
{
    public class GoogleAnalyticsCrashReporting : ICrashReportingClient
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IErrorHandlerSettings _errorHandlerSettings;
        private readonly HttpClient _analyticsClient;
        private readonly ApiRequestLogger _apiRequestLogger;
        private readonly Func<Task<bool>> _isVpnConnected;

        public GoogleAnalyticsCrashReporting(IErrorHandlerSettings errorHandlerSettings, HttpClient analyticsClient,
            ApiRequestLogger apiRequestLogger, Func<Task<bool>> isVpnConnected)
        {
            _errorHandlerSettings = errorHandlerSettings;
            _analyticsClient = analyticsClient;
            _apiRequestLogger = apiRequestLogger;
            _isVpnConnected = isVpnConnected;
            _analyticsIgnoredExceptions = new List<KnownExceptions>();
            // Not awaited, so sends made before it completes use the empty list.
            UpdateAnalyticsIgnoredExceptions();
        }

        /// <summary>
        /// Declared after the constructor but assigned inside it, so it is never null. A failed
        /// refresh leaves the previous value.
        /// </summary>
        private IEnumerable<KnownExceptions> _analyticsIgnoredExceptions;

        public async Task SendException(
            Exception exceptionToSend,
            Dictionary<string, object> additionalInfo,
            bool updateIgnoredErrors = true,
            bool markExceptionAsHandled = true)
        {
            if (updateIgnoredErrors)
            {
                await UpdateAnalyticsIgnoredExceptions();
            }

            if (exceptionToSend != null && !IsIgnoredByAnalytics(exceptionToSend))
            {
                // Not awaited; callers cannot observe completion or errors of the post.
                SendAnalytics(exceptionToSend);
            }
            else
            {
                _log.Info($"Exception {exceptionToSend?.GetType().Name} {exceptionToSend?.Message} not reported to analytics.");
            }
        }

        private async Task SendRequest(Dictionary<string, string> fields)
        {
            // The token cancels the post after 20 seconds, and the resulting exception is
            // swallowed in SendAnalytics.
            using (var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(20)))
            {
                var response = await _analyticsClient
                    .PostFormUrlEncodedContentAsync("/appevent", fields, cancellationSource.Token);
                // The response status is not checked. Only exceptions thrown by the post count as
                // a failure, and those are swallowed too.
                response.Dispose();
                _log.Info("Exception analytics sent.");
            }
        }

        /// <summary>
        /// async void with a catch-all, so an exception here never reaches the caller or the task
        /// scheduler.
        /// </summary>
        private async void SendAnalytics(Exception ex)
        {
            try
            {
                var analyticsParams = await BuildAnalyticsFromException(ex);
                await SendRequest(analyticsParams);
            }
            catch
            {
                // ignored
            }
        }

        private async Task<Dictionary<string, string>> BuildAnalyticsFromException(Exception ex)
        {
            // These eight fields are always sent. "z" gets a new permutation of 36 characters on
            // each call.
            var toSend = new Dictionary<string, string>
            {
                { "platform", "windows" },
                { "t", "event" },
                { "z", GetRandomString() },
                { "cid", _errorHandlerSettings.DeviceId }, // device id
                { "ec", "Exception" },
                { "ea", $"{ex.GetType().Name}" },
                { "el", $"{ex.Message}" },
                { "cd1", SandboxAssembliesCache.EntryAssemblyVersion() },
            };
            // For any other exception type, only the base fields are returned.
            if (!(ex is LorbeRelApiException apiEx))
            {
                return toSend;
            }

            // "ev" is left out when the status code is 0.
            if (apiEx.StatusCode != 0)
            {
                toSend.Add("ev", $"{apiEx.StatusCode}");
            }

            toSend.Add("cd12", apiEx.URI);
            // Defaults to Disconnected, so a throwing delegate still produces a "cd13" value.
            var state = VpnStateProxy.Disconnected;
            try
            {
                state = (await _isVpnConnected()) ? VpnStateProxy.Connected : VpnStateProxy.Disconnected;
            }
            catch
            {
                //ignored
            }

            toSend.Add("cd13", $"{state}");
            toSend.Add("cd14", $"{apiEx.ResponseReturnedContent}");

            // "cm1" is added only when a logger was passed to the constructor.
            if (_apiRequestLogger != null)
            {
                toSend.Add("cm1", $"{_apiRequestLogger.Count()}");
            }

            return toSend;
        }

        private static string GetRandomString()
        {
            // Returns exactly the 36 letters and digits, in the order that Shuffle yields.
            return new string("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".Shuffle().ToArray());
        }

        private bool IsIgnoredByAnalytics(Exception ex)
        {
            var knownEx = KnownExceptionsMapper.DetermineExceptionType(ex);
            return _analyticsIgnoredExceptions.Contains(knownEx);
        }

        private async Task UpdateAnalyticsIgnoredExceptions()
        {
            try
            {
                _log.Info("Updating analytics reporting ignored exceptions in memory.");
                // Unlike the other reporter, the result is stored as returned, without ToArray.
                _analyticsIgnoredExceptions = await _errorHandlerSettings.GetAnalyticsIgnoredExceptions();
                _log.Info($"GA ignored exceptions: {string.Join(", ", _analyticsIgnoredExceptions)}");
            }
            catch (Exception ex)
            {
                _log.ErrorException("Failed to update analytics ignored exceptions list. ", ex);
            }
        }
    }
}
