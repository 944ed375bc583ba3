/*
 * Forwards an unhandled exception to every injected crash reporter, passing false plus the args'
 * ReportAsHandled flag. A failure while reporting is caught and logged, so it never escapes
 * Handle.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Startup;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Startup.Exceptions.Reporting;

public class ExceptionReporter : IUnhandledExceptionHandler
{
    private readonly IEnumerable<ICrashReporting> _crashReporting;
    private readonly ILogger<ExceptionReporter> _logger;

    public ExceptionReporter(
        IEnumerable<ICrashReporting> crashReporting,
        ILogger<ExceptionReporter> logger)
    {
        _crashReporting = crashReporting;
        _logger = logger;
    }

    public void Handle(UnhandledExceptionArgs exceptionArgs)
    {
        // One try wraps the whole loop, so if one reporter throws, the reporters after it are
        // skipped.
        try
        {
            foreach (var crashReporting in _crashReporting)
            {
                crashReporting.SendException(exceptionArgs.Exception, false, exceptionArgs.ReportAsHandled);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error reporting exception");
        }
    }
}
