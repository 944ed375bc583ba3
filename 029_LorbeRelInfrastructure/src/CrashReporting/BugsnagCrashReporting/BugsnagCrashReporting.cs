/*
 * Reports an exception to Bugsnag unless it matches an ignored known exception or an ignored type
 * name, or the limiter refuses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

/// <summary>
/// Sends exceptions to Bugsnag, except the known exceptions and exception types the settings ignore
/// and those the limiter holds back.
/// </summary>
public class BugsnagCrashReporting(
    IBareBugsnagReporter reporter,
    IErrorHandlerSettings errorHandlerSettings,
    ICrashReportingLimiter crashReportingLimiter) : ICrashReportingClient
{
    private KnownExceptions[] _ignoredExceptions = [];
    private string[] _ignoredExceptionTypes = [];

    public async Task SendException(Exception e, Dictionary<string, object> additionalInfo, bool updateIgnoredErrors = true, bool markExceptionAsHandled = true)
    {
        if (updateIgnoredErrors)
        {
            // The ignore lists are refreshed only when asked; otherwise the last lists are used,
            // which are empty before the first refresh. Null settings become empty lists.
            _ignoredExceptions = await errorHandlerSettings.GetCrashReportingIgnoredExceptions().ConfigureAwait(false) ?? [];
            _ignoredExceptionTypes = await errorHandlerSettings.GetCrashReportingIgnoredExceptionTypes().ConfigureAwait(false) ?? [];
        }

        // The ignore checks run first, so ignored exceptions never reach the limiter. Types match
        // by simple name, so equally named types from different namespaces are all ignored.
        if (_ignoredExceptions.Contains(KnownExceptionsMapper.DetermineExceptionType(e, additionalInfo))
            || _ignoredExceptionTypes.Contains(e.GetType().Name)
            || !await crashReportingLimiter.CheckIfReportingIsAllowed(e, markExceptionAsHandled).ConfigureAwait(false))
        {
            return;
        }

        reporter.SendException(e, "AdditionalInfo", additionalInfo, markExceptionAsHandled);
    }
}
