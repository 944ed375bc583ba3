using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// Hands an exception to the app's crash reporting hub in this process, which sends it to every
/// crash reporting client when the user allows it.
/// </summary>
public class InProcessCrashReporter : ICrashReporter
{
    private readonly ICrashReporting _crashReporting;

    public InProcessCrashReporter(ICrashReporting crashReporting)
    {
        _crashReporting = crashReporting;
    }

    public Task ReportException(Exception exception)
    {
        return _crashReporting.SendException(exception);
    }
}
