/*
 * Forwards exceptions to IBridaLiaAnalytics.CatchException, but only while a feature toggle allows
 * it. Exceptions whose KnownExceptions category is in an in-memory ignore list are skipped. The
 * list starts empty and is loaded from IErrorHandlerSettings by an unawaited call in the
 * constructor, and optionally again before each send. A failed load keeps the previous list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.CrashReporting
{
    public class FendaToCrashReporting : ICrashReportingClient
    {
        /// <summary>
        /// Passed as the last argument of CatchException to mark the exception as handled or
        /// unhandled.
        /// </summary>
        private const int HandledException = 0;
        private const int UnHandledException = 1;

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IErrorHandlerSettings _errorHandlerSettings;
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        private readonly IFendatoEventToggleConfig _fendatoEventToggleConfig;
        private KnownExceptions[] _mooseIgnoredExceptions;

        public FendaToCrashReporting(IErrorHandlerSettings errorHandlerSettings,
            IBridaLiaAnalytics bridaLiaAnalytics, IFendatoEventToggleConfig fendatoEventToggleConfig)
        {
            _errorHandlerSettings = errorHandlerSettings;
            _bridaLiaAnalytics = bridaLiaAnalytics;
            _fendatoEventToggleConfig = fendatoEventToggleConfig;
            _mooseIgnoredExceptions = new KnownExceptions[0];
            // The task is not awaited, so sends that arrive before it finishes test against the
            // empty array.
            UpdateMooseIgnoredExceptions();
        }

        public async Task SendException(Exception exceptionToSend,
            Dictionary<string, object> additionalInfo, bool updateIgnoredErrors = true,
            bool markExceptionAsHandled = true)
        {
            // The toggle is checked before any refresh. When it is off, nothing is refreshed, sent
            // or logged.
            if (!await _fendatoEventToggleConfig.IsMooseCrashReportingEnabled(CancellationToken.None))
            {
                return;
            }

            if (updateIgnoredErrors)
            {
                await UpdateMooseIgnoredExceptions();
            }

            if (exceptionToSend != null && !IsIgnoredByMoose(exceptionToSend))
            {
                // The numeric code is the StatusCode of an HttpContentCarryingException when that
                // exists. Otherwise it is HResult; for example, a plain InvalidOperationException
                // sends its HResult.
                _bridaLiaAnalytics.CatchException(exceptionToSend.Message,
                    exceptionToSend.GetType().Name,
                    (exceptionToSend as HttpContentCarryingException)?.StatusCode ?? exceptionToSend.HResult,
                    string.Empty,
                    markExceptionAsHandled ? HandledException : UnHandledException);
            }
            else
            {
                // Reached for a null exception as well as for an ignored one; the ?. operators
                // keep this line from throwing on null.
                _log.Info(
                    $"Exception {exceptionToSend?.GetType().Name} {exceptionToSend?.Message} not reported to fendato.");
            }
        }

        private bool IsIgnoredByMoose(Exception ex)
        {
            var knownEx = KnownExceptionsMapper.DetermineExceptionType(ex);
            // Compares only the category that the mapper picks, so different exception types that
            // map to the same category are ignored together.
            return _mooseIgnoredExceptions.Contains(knownEx);
        }

        private async Task UpdateMooseIgnoredExceptions()
        {
            try
            {
                _log.Info("Updating fendato reporting ignored exceptions in memory.");
                // The list is materialised with ToArray and replaces the old array as a whole. If
                // the call throws, the assignment never happens.
                _mooseIgnoredExceptions = (await _errorHandlerSettings
                    .GetAnalyticsIgnoredExceptions()).ToArray();
                _log.Info($"fendato ignored exceptions: {string.Join(", ", _mooseIgnoredExceptions)}");
            }
            catch (Exception ex)
            {
                _log.ErrorException("Failed to update fendato ignored exceptions list. ", ex);
            }
        }
    }
}
