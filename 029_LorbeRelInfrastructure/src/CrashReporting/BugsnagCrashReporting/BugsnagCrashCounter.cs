using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

/// <summary>
/// Counts, for this process, how often each exception (by type and message) was reported.
/// </summary>
public class BugsnagCrashCounter : ICrashCounter
{
    private readonly ConcurrentDictionary<string, int> _counts = new();

    public Task<int> RegisterException(Exception ex)
    {
        var key = ex.GetType().FullName + ": " + ex.Message;
        return Task.FromResult(_counts.AddOrUpdate(key, 1, (_, count) => count + 1));
    }
}
