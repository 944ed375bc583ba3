using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// The server cache as the application reads it (ICachedServers), over the one CachedServers
/// instance. Before the cache is first read through here it is populated once from the servers
/// file (unless a whole list was set first), so the cache never starts empty while the servers of
/// the last run are on disk: an empty cache would otherwise wait for, or fail on, the download.
/// </summary>
public class PopulateServers : ICachedServers
{
    private readonly CachedServers _cachedServers;
    private readonly IServersFile _serversFile;
    private readonly VpnServers _vpnServers;
    private readonly AsyncLock _lock = new();
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private bool _populated;

    public PopulateServers(CachedServers cachedServers, IServersFile serversFile, VpnServers vpnServers)
    {
        _cachedServers = cachedServers;
        _serversFile = serversFile;
        _vpnServers = vpnServers;
    }

    public async Task<ServerDescription[]> Servers()
    {
        await PopulateFromFile().ConfigureAwait(false);
        return await _cachedServers.Servers().ConfigureAwait(false);
    }

    public async Task AddOrUpdateServer(params ServerDescription[] server)
    {
        await PopulateFromFile().ConfigureAwait(false);
        await _cachedServers.AddOrUpdateServer(server).ConfigureAwait(false);
    }

    /// <summary>
    /// A list set whole replaces whatever the file gave, so the file is not read afterwards.
    /// </summary>
    public Task OverrideCacheAsync(ServerDescription[] servers)
    {
        _populated = true;
        return _cachedServers.OverrideCacheAsync(servers);
    }

    public Task RemoveServerFromCache(int serverId) => _cachedServers.RemoveServerFromCache(serverId);

    private async Task PopulateFromFile()
    {
        if (_populated)
        {
            return;
        }

        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            if (_populated)
            {
                return;
            }

            _populated = true;
            try
            {
                var payload = await _serversFile.Read().ConfigureAwait(false);
                var servers = (payload == null ? [] : ConverterV2ToServersArray.Convert(payload))
                    .Select(_vpnServers.Map)
                    .ToArray();
                if (servers.Length == 0)
                {
                    return;
                }

                VpnServers.CompactDescriptionMemory(servers);
                await _cachedServers.OverrideCacheAsync(servers).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // No file yet (first start) or an unreadable one: the cache fetches from the API.
                _log.WarnException("The server cache could not be populated from the servers file", e);
            }
        }
    }
}
