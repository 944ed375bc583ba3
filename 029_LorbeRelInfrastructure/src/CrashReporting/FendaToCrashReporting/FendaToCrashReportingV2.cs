/*
 * Reports exceptions to crash analytics as debug events, behind two gates. SendException returns
 * early unless both the V2 crash-reporting feature flag and the Moose crash-reporting toggle are
 * on. It then optionally refreshes the ignored-exception rules. Null or Moose-ignored exceptions
 * are only logged at information level. Others go to ReportException, which builds a payload, lets
 * the collector add context, and passes it to CatchExceptionDebug.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

namespace LorbeRel.Infrastructure.CrashReporting.FendaToCrashReporting;

public class FendaToCrashReportingV2(ISharedFeatureConfig featureConfig,
    ICrashAnalytics crashAnalytics,
    IFendatoEventToggleConfig fendatoEventToggleConfig,
    ILogger<FendaToCrashReportingV2> log,
    IMooseIgnoredExceptionDetector mooseIgnoredExceptionDetector,
    IBugsnagAdditionalInfoCollector additionalInfoCollector)
    : ICrashReportingClient
{
    private readonly ILogger _log = log;
    private readonly ICrashAnalytics _crashAnalytics = crashAnalytics;
    private readonly IFendatoEventToggleConfig _fendatoEventToggleConfig = fendatoEventToggleConfig;

    /// <summary>
    /// Despite the field name, this holds the result of the V2 crash-reporting feature check,
    /// awaited through Value on each send.
    /// </summary>
    private readonly AsyncLazy<bool> _isFendatoDebugLoggingEnabled = new(() =>
        featureConfig.IsFendatoCrashReportingV2Enabled());

    private readonly IMooseIgnoredExceptionDetector _mooseIgnoredExceptionDetector = mooseIgnoredExceptionDetector;
    private readonly IBugsnagAdditionalInfoCollector _additionalInfoCollector = additionalInfoCollector;

    public async Task SendException(Exception exceptionToSend,
        Dictionary<string, object> additionalInfo,
            bool updateIgnoredErrors = true,
            bool markExceptionAsHandled = true)
    {
        if (!await _isFendatoDebugLoggingEnabled.Value.ConfigureAwait(false)) return;
        if (!await _fendatoEventToggleConfig.IsMooseCrashReportingEnabled().ConfigureAwait(false)) return;
        // The refresh runs before the ignore check, so the check sees refreshed rules; passing
        // false skips the refresh.
        if (updateIgnoredErrors)
        {
            await _mooseIgnoredExceptionDetector.UpdateMooseIgnoredExceptions().ConfigureAwait(false);
        }

        // The log call uses null-conditional access, so a null exception logs null for both type
        // name and message instead of throwing.
        if (exceptionToSend == null || _mooseIgnoredExceptionDetector.IsIgnoredByMoose(exceptionToSend))
        {
            _log.LogInformation("Exception {exceptionTypeName} {message} not reported to fendato.", exceptionToSend?.GetType().Name, exceptionToSend?.Message);
            return;
        }

        await ReportException(exceptionToSend, markExceptionAsHandled).ConfigureAwait(false);
    }

    private async Task ReportException(Exception exceptionToSend, bool markExceptionAsHandled)
    {
        var handledState = markExceptionAsHandled;
        // ExceptionCode holds the status code for HttpContentCarryingException and the HResult for
        // any other exception type.
        var payloadData = new Dictionary<string, object>
        {
            { "ExceptionMessage", exceptionToSend.Message },
            { "ExceptionType", exceptionToSend.GetType().Name },
            {"IsExceptionHandled", handledState},
            { "ExceptionCode", exceptionToSend is HttpContentCarryingException httpException ? httpException.StatusCode : exceptionToSend.HResult }
        };

        // The collector skips keys that already exist, so these four payload entries keep their
        // values over mandatory info or exception Data.
        await _additionalInfoCollector.AddAdditionalData(exceptionToSend, payloadData).ConfigureAwait(false);

        _crashAnalytics.CatchExceptionDebug(payloadData);
    }
}
