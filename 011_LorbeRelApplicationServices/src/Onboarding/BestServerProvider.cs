/*
 * Holds an onboarding best server that starts as a fixed Dallas, US description and can be
 * replaced by fetches started through InitializeBestServerFetch. A fetch tries a specific server
 * from the server list, then a dedicated server by UUID, then the server picker, and it keeps the
 * previous value whenever a step finds nothing or throws. GetBestServer never waits for a fetch.
 */
using System.Text.Json;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Application.Services.Onboarding;

public class BestServerProvider : IBestServerProvider
{
    private static readonly ServerDescription _fallbackServer =
        new ServerDescription(
            new ServerConnectRelatedInfo(),
            new MetaData
            {
                CountryCode = "US",
                CountryName = "United States",
                CityName = "Dallas",
                Coordinates = new Coordinates(32.7833328, -96.8000031)
            });

    private readonly IServerPicker _serverPicker;
    private readonly IServers _servers;
    private readonly ILogger<BestServerProvider> _logger;
    private readonly IUserDedicatedServerFacade _userDedicatedServerFacade;
    private readonly AsyncLock _fetchLock = new();
    private Task? _fetchTask;
    /// <summary>
    /// volatile so GetBestServer, which reads without the lock, sees the latest value written by
    /// Fetch.
    /// </summary>
    private volatile ServerDescription _bestServer;

    public BestServerProvider(IServerPicker serverPicker, IServers servers, ILogger<BestServerProvider> logger, IUserDedicatedServerFacade userDedicatedServerFacade)
    {
        _serverPicker = serverPicker;
        _servers = servers;
        _logger = logger;
        _userDedicatedServerFacade = userDedicatedServerFacade;

        _bestServer = _fallbackServer;
    }

    public async Task InitializeBestServerFetch(VpnServerQuery query, CancellationToken token)
    {
        // The caller's token cancels only the fetch, not the wait for the lock. The fetch is
        // awaited while the lock is held, so calls run one after another, and each later caller
        // finds the earlier task completed and starts its own Fetch.
        using var @lock = await _fetchLock
            .LockAsync(CancellationToken.None)
            .ConfigureAwait(false);

        if (_fetchTask?.IsCompleted != false)
        {
            _fetchTask = Fetch(query, token);
        }

        await _fetchTask.ConfigureAwait(false);
    }

    public Task<ServerDescription> GetBestServer()
    {
        return Task.FromResult(_bestServer);
    }

    private async Task Fetch(VpnServerQuery query, CancellationToken token)
    {
        try
        {
            // A specific server id that is missing from the list does not end the fetch; control
            // falls through to the picker.
            if (query is not null && query.ServerGroup == ServerGroup.SpecificServer)
            {
                if (query.SpecificServerID.HasValue)
                {
                    var server = (await _servers.Servers()).FirstOrDefault(s => s.ServerConnectRelatedInfo.Id == query.SpecificServerID);
                    if (server is not null)
                    {
                        _bestServer = server;
                        return;
                    }
                }
            }

            // A dedicated query returns whether or not the UUID is found, so the picker is never
            // asked.
            if (query is not null && query.ServerGroup == ServerGroup.Dedicated && query.DedicatedServerUuid is not null)
            {
                var dedicatedServer = _userDedicatedServerFacade.FindByUuid(query.DedicatedServerUuid);
                if (dedicatedServer is not null)
                {
                    _bestServer = dedicatedServer;
                }

                return;
            }

            var parameters = await _serverPicker.PickBestServer(query, token).ConfigureAwait(false);

            // The pattern rejects a null description, null metadata and an empty or null country
            // code or name, leaving the previous server in place.
            if (parameters.ServerDescription is { MetaData.CountryCode.Length: > 0, MetaData.CountryName.Length: > 0 })
            {
                _bestServer = parameters.ServerDescription;
            }
        }
        catch (Exception ex)
        {
            // Every exception is caught, including cancellation through the token, so
            // InitializeBestServerFetch never surfaces a fetch failure.
            _logger.LogError(ex, $"Failed to fetch the best server, falling back to US");
        }
    }
}
