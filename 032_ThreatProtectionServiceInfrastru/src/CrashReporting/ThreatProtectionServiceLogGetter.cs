/*
 * Answers ThreatProtectionServiceLogsRequest queries on the given query target by joining
 * everything in the in-memory log cache into one string. The handler is registered in the
 * constructor and stays active until Dispose removes it from the same target.
 */
using System;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using ThreatProtection.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public sealed class ThreatProtectionServiceLogGetter : IDisposable
{
    private readonly IQueryTarget _queryTarget;

    public ThreatProtectionServiceLogGetter(IQueryTarget queryTarget)
    {
        _queryTarget = queryTarget;
        _queryTarget.Add<ThreatProtectionServiceLogsRequest, string>(HandleGetThreatProtectionServiceLogs);
    }

    private Task<string> HandleGetThreatProtectionServiceLogs(
        ThreatProtectionServiceLogsRequest args,
        CancellationToken ct)
    {
        return Task.FromResult(string.Concat(MemoryLogCache.GetAll()));
    }

    public void Dispose()
    {
        _queryTarget.Remove<ThreatProtectionServiceLogsRequest, string>();
    }
}
