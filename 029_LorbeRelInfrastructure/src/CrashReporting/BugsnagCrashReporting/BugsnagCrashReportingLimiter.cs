using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

/// <summary>
/// Lets the same handled exception be reported a few times per process; unhandled ones always go.
/// </summary>
public class BugsnagCrashReportingLimiter(ICrashCounter crashCounter) : ICrashReportingLimiter
{
    private const int MaxReportsOfSameHandledException = 3;

    public async Task<bool> CheckIfReportingIsAllowed(Exception exception, bool isHandled)
    {
        var count = await crashCounter.RegisterException(exception).ConfigureAwait(false);
        return !isHandled || count <= MaxReportsOfSameHandledException;
    }
}
