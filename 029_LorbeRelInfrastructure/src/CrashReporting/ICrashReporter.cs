using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// Reports a handled exception from inside the app's own process.
/// </summary>
public interface ICrashReporter
{
    Task ReportException(Exception exception);
}
