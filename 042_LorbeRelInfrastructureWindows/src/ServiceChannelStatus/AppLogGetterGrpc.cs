/*
 * Serves the in-memory application log over a query channel and exposes recent user interactions
 * as text. The constructor registers a handler for the GetAppLogs query on the shared query
 * target, and Dispose removes it, so each instance should be disposed to release that
 * registration. Both getters catch any exception and return an empty string instead.
 */
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Windows.ServiceChannelStatus;

public class AppLogGetterGrpc : IAppLogGetterGrpc, IServe<IAppLogGetterGrpc>, IServeAny, IDisposable
{
    private readonly IRecentInteractionsProvider _recentInteractionsProvider;
    private readonly IQueryTarget _queryTarget;

    public AppLogGetterGrpc(IRecentInteractionsProvider recentInteractionsProvider, IQueryTarget queryTarget)
    {
        _recentInteractionsProvider = recentInteractionsProvider;
        _queryTarget = queryTarget;
        // Incoming GetAppLogs queries are routed to the same code path as direct calls to
        // GetAppLogs.
        _queryTarget.Add<GetAppLogs, string>(HandleGetAppLogs);
    }

    public Task<string> GetAppLogs()
    {
        try
        {
            // Cached entries are concatenated with no separator added between them.
            return Task.FromResult(MemoryLogCache.GetAll().Join(string.Empty));
        }
#pragma warning disable CA1031
        catch
#pragma warning restore CA1031
        {
            return Task.FromResult(string.Empty);
        }
    }

    public Task<string> GetAppUserJourneyEvents()
    {
        try
        {
            // Unlike the log getter, interactions are separated by the platform newline.
            return Task.FromResult(_recentInteractionsProvider.GetRecentInteractions().Join(Environment.NewLine));
        }
#pragma warning disable CA1031
        catch
#pragma warning restore CA1031
        {
            return Task.FromResult(string.Empty);
        }
    }

    private async Task<string> HandleGetAppLogs(GetAppLogs args, CancellationToken ct)
    {
        return await GetAppLogs();
    }

    public void Dispose()
    {
        _queryTarget.Remove<GetAppLogs, string>();
    }
}

/// <summary>
/// Empty record used as the query key for GetAppLogs; it carries no data.
/// </summary>
internal readonly record struct GetAppLogs();
