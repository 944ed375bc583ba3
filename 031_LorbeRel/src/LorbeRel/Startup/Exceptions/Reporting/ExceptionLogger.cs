/*
 * Handles an unhandled exception by logging it at error level, with the args' Source string used
 * as the log message template.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Startup;

namespace LorbeRel.Startup.Exceptions.Reporting;

public class ExceptionLogger : IUnhandledExceptionHandler
{
    private readonly ILogger<ExceptionLogger> _logger;

    public ExceptionLogger(ILogger<ExceptionLogger> logger)
    {
        _logger = logger;
    }

    public void Handle(UnhandledExceptionArgs exceptionArgs)
    {
        _logger.LogError(exceptionArgs.Exception, exceptionArgs.Source);
    }
}
