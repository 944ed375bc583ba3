/*
 * Keeps an in-memory list of server descriptions, loaded once from IServers and reused until
 * replaced. Every write goes through AddOrSetServers under one async lock. That method rebuilds
 * the array from a dictionary keyed by server id. Servers lets concurrent callers share one
 * pending fetch. RemoveServerFromCache also drops the entry from the persisted cache.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Application.Services.Servers;

public class CachedServers : ICachedServers
{
    private readonly IServers _servers;
    private readonly IPersistedServersCache _persistedServersCache;
    private readonly AsyncLock _lock = new();
    private ServerDescription[] _cache = [];
    private readonly Dictionary<int, ServerDescription> _cacheDictionary = new();
    private bool _isCached;
    private Task<ServerDescription[]>? _inFlightFetch;

    public CachedServers(IServers servers, IPersistedServersCache persistedServersCache)
    {
        _servers = servers;
        _persistedServersCache = persistedServersCache;
    }

    public async Task<ServerDescription[]> Servers()
    {
        Task<ServerDescription[]> fetch;

        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            // An empty cache counts as not loaded. A fetch that returns nothing, or only servers
            // without protocols, is retried on the next call.
            if (_isCached && _cache.Length != 0)
            {
                return _cache;
            }

            var current = _inFlightFetch;
            // A fetch still in progress is reused, so concurrent callers wait on the same request.
            // A finished fetch is replaced by a new one.
            if (current is null || current.IsCompleted)
            {
                _inFlightFetch = current = _servers.Servers();
            }

            fetch = current;
        }

        // The fetch is awaited outside the lock so other callers can enter and join it. Each
        // waiting caller then stores the same result again.
        var fetched = await fetch.ConfigureAwait(false);

        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            AddOrSetServers(fetched, isResetting: true);
            return _cache;
        }
    }

    public async Task OverrideCacheAsync(ServerDescription[] servers)
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            AddOrSetServers(servers, isResetting: true);
        }
    }

    public async Task RemoveServerFromCache(int serverId)
    {
        var currentCache = _cache;

        var resultArray = currentCache.Where(s => s.ServerConnectRelatedInfo.Id != serverId).ToArray();

        // An unchanged length means the id was not present, so neither cache is touched.
        if (resultArray.Length == currentCache.Length)
        {
            return;
        }

        await OverrideCacheAsync(resultArray).ConfigureAwait(false);

        await _persistedServersCache.RemoveServer(serverId).ConfigureAwait(false);
    }

    private void AddOrSetServers(ServerDescription[] servers, bool isResetting)
    {
        if (isResetting)
        {
            _cacheDictionary.Clear();
        }

        servers.ForEach(s =>
        {
            // Nulls and servers listing no VPN protocols are dropped. A later entry with the same
            // id overwrites an earlier one. For example, ids 5, 7, 5 leave two entries, and id 5
            // holds the second one.
            if (s is null || s.MetaData.VpnProtocols.Length == 0)
            {
                return;
            }

            _cacheDictionary[GetServerId(s)] = s;
        });

        _cache = _cacheDictionary.Values.ToArray();

        _isCached = true;
    }

    private static int GetServerId(ServerDescription s) => s.ServerConnectRelatedInfo.Id;

    public async Task AddOrUpdateServer(params ServerDescription[] server)
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            AddOrSetServers(server, isResetting: false);
        }
    }
}
