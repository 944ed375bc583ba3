/*
 * Keeps an in-memory copy of the server list from a wrapped IServers, loading it on the first
 * Servers call and later letting callers replace it or merge servers into it. Every read and write
 * runs under one AsyncLock, so loading, overriding and merging never interleave. Entries are keyed
 * by server id in a dictionary, and the array handed to callers is rebuilt from that dictionary
 * after each change.
 */
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Servers;

public class CachedServers : ICachedServers, IServers
{
    public CachedServers(IServers servers)
    {
        _servers = servers;
    }

    public async Task<ServerDescription[]> Servers()
    {
        using (await _lock.LockAsync())
        {
            // Once any load, override or merge has run, the wrapped source is not asked again,
            // even if the cached array is empty.
            if (_isCached)
            {
                return _cache;
            }
            AddOrSetServers(await _servers.Servers(), true);
            return _cache;
        }
    }

    public async Task OverrideCacheAsync(ServerDescription[] servers)
    {
        using (await _lock.LockAsync())
        {
            AddOrSetServers(servers, true);
        }
    }

    /// <summary>
    /// With isResetting true the dictionary is cleared first, so the cache becomes exactly the
    /// filtered input. With false, a server whose id is already present replaces the old entry and
    /// others are added. Null entries and servers whose metadata lists no VPN protocols are
    /// dropped. Example: with a cache of ids {1,2}, merging servers 2 and 3 gives {1,2,3}, with 2
    /// replaced.
    /// </summary>
    private void AddOrSetServers(ServerDescription[] servers, bool isResetting)
    {
        if (isResetting)
        {
            _cacheDictionary.Clear();
        }
        servers.ForEach(delegate(ServerDescription s)
        {
            if (s != null)
            {
                VpnProtocol[] vpnProtocols = s.MetaData.VpnProtocols;
                if (vpnProtocols.Any())
                {
                    _cacheDictionary[GetServerId(s)] = s;
                }
            }
        });
        // A new array is built on each change, so arrays returned earlier keep their old contents.
        _cache = _cacheDictionary.Values.ToArray();
        _isCached = true;
    }

    private static int GetServerId(ServerDescription s)
    {
        return s.ServerConnectRelatedInfo.Id;
    }

    public async Task AddOrUpdateServer(params ServerDescription[] server)
    {
        using (await _lock.LockAsync())
        {
            AddOrSetServers(server, false);
        }
    }

    private readonly IServers _servers;

    private bool _isCached;

    private readonly AsyncLock _lock = new AsyncLock();

    private ServerDescription[] _cache = new ServerDescription[0];

    private readonly System.Collections.Generic.Dictionary<int, ServerDescription> _cacheDictionary = new System.Collections.Generic.Dictionary<int, ServerDescription>();
}
