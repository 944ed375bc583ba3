using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Servers.Api;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;
using LorbeRel.Core.Models.Servers.Version2;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// The API server list kept in the servers file: every list fetched is written to the file, and
/// when the fetch fails the last list written is served instead, with a
/// FileBackedServersCacheDateNotification stamped with the file's date. ReadServers reads the file
/// alone (the bootstrapper fills the cache from it before the first fetch).
/// </summary>
public class FileBackedServers : IApiServers, IPersistedServersCache
{
    private readonly IServerProvider _serverProvider;
    private readonly IServersFile _serversFile;
    private readonly IMessagingBus _messagingBus;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    public FileBackedServers(IServerProvider serverProvider, IServersFile serversFile, IMessagingBus messagingBus)
    {
        _serverProvider = serverProvider;
        _serversFile = serversFile;
        _messagingBus = messagingBus;
    }

    public async Task<Server[]> Servers(CancellationToken token)
    {
        ServerListPayload payload;
        try
        {
            payload = await _serverProvider.GetServerList(token, int.MaxValue).ConfigureAwait(false);
        }
        catch (Exception e) when (e is not OperationCanceledException || !token.IsCancellationRequested)
        {
            _log.ErrorException("Failed to download the server list; serving the servers file", e);
            var cached = await ReadServers().ConfigureAwait(false);
            await RaiseCacheDate().ConfigureAwait(false);
            return cached;
        }

        try
        {
            await _serversFile.Write(payload).ConfigureAwait(false);
        }
        catch (IOException e)
        {
            // The fresh list is still served; only the copy for the next start is missing.
            _log.ErrorException("Failed to write the servers file", e);
        }

        return ConverterV2ToServersArray.Convert(payload);
    }

    /// <summary>
    /// The servers of the servers file; throws IOException when there is none or it cannot be
    /// read.
    /// </summary>
    public async Task<Server[]> ReadServers()
    {
        var payload = await _serversFile.Read().ConfigureAwait(false);
        return payload == null ? [] : ConverterV2ToServersArray.Convert(payload);
    }

    /// <summary>
    /// Drops one server from the servers file, so a server found gone is not served again from
    /// the file after a restart. A missing file changes nothing.
    /// </summary>
    public async Task RemoveServer(int serverId)
    {
        try
        {
            var payload = await _serversFile.Read().ConfigureAwait(false);
            if (payload == null || payload.Servers.All(s => s.Id != serverId))
            {
                return;
            }

            payload.Servers = payload.Servers.Where(s => s.Id != serverId).ToArray();
            await _serversFile.Write(payload).ConfigureAwait(false);
        }
        catch (IOException e)
        {
            _log.ErrorException($"Failed to remove server {serverId} from the servers file", e);
        }
    }

    private async Task RaiseCacheDate()
    {
        var fileName = await _serversFile.GetStoreFileName().ConfigureAwait(false);
        var notification = new FileBackedServersCacheDateNotification();
        if (File.Exists(fileName))
        {
            notification.Timestamp = File.GetLastWriteTimeUtc(fileName);
        }

        await _messagingBus.RaiseEvent(notification).ConfigureAwait(false);
    }
}
