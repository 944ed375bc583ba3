/*
 * Refreshes server load figures every hour. A periodic task started in the constructor calls
 * UpdateServerLoads, which fetches loads from the API, merges them into the cached servers,
 * overwrites the cache and requests a server list update. Fetching is refused when the VPN state
 * disallows external calls; that case is retried once and then falls back to the unchanged cached
 * list. Any other failure is caught, logged and reported to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Core.Validation;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using Polly;
using Polly.Fallback;
using Polly.Retry;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class ServersLoadsUpdateService : IDisposable
    {
        private readonly ICachedServers _cachedServers;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IVpnConnectionService _vpnConnectionService;
        private readonly IBareLorbeRelApiClient _apiServers;
        private readonly IEventFacade _eventFacade;
        private readonly AsyncRetryPolicy _retryPolicy;
        private readonly AsyncFallbackPolicy<ServerDescription[]> _fallbackPolicy;

        private readonly IPeriodicTask _periodicTask;

        public ServersLoadsUpdateService(
            ICachedServers cachedServers,
            IPeriodicTaskFactory periodicTaskFactory,
            IVpnConnectionService vpnConnectionService,
            IBareLorbeRelApiClient apiServers,
            IBridaLiaAnalytics analytics,
            IEventFacade eventFacade)
        {
            _cachedServers = cachedServers;
            _vpnConnectionService = vpnConnectionService;
            _apiServers = apiServers;
            _analytics = analytics;
            _eventFacade = eventFacade;
            // The fallback matches only the exception raised for a disallowed VPN state, comparing
            // it by message text. It returns the current cache contents, so UpdateServerLoads then
            // rewrites the cache with unchanged data.
            _fallbackPolicy = Policy<ServerDescription[]>
                .Handle<LorbeRelCoreException>(e =>
                    e.Message == Exceptions.FailedToGetServersBecauseVpnState)
                .FallbackAsync(async (cancellationToken) =>
                {
                    return (await _cachedServers.Servers())
                        .ToArray();
                });
            // Allows one retry for the same exception, waiting retryAttempt squared seconds, which
            // for the single attempt is 1 second.
            _retryPolicy = Policy.Handle<LorbeRelCoreException>(
                    e => e.Message == Exceptions.FailedToGetServersBecauseVpnState)
                .WaitAndRetryAsync(1, (int retryAttempt) => TimeSpan.FromSeconds(Math.Pow(retryAttempt, 2)));

            // Starting the task here ties the refresh schedule to construction; Dispose stops it.
            _periodicTask = periodicTaskFactory.Create(GetServerLoadUpdateInterval());
            _periodicTask.Start(UpdateServerLoads, true);
        }

        public async Task UpdateServerLoads()
        {
            try
            {
                var loadUpdated = await GetServersLoad();
                await _cachedServers.OverrideCacheAsync(loadUpdated);
                _eventFacade.PublishAndForget(new UpdateServersRequested());
            }
            catch (Exception ex)
            {
                _analytics.LogInfo(ex.Message);
                _log.Error("Failed to get server loads", ex);
            }
        }

        public async Task<ServerDescription[]> GetServersLoad()
        {
            // The fallback wraps the retry, so the retry runs first and the fallback only sees an
            // exception that remains after the second attempt.
            return await _fallbackPolicy.WrapAsync(_retryPolicy)
                .ExecuteAsync(CalculateServersLoad);
        }

        private async Task<ServerDescription[]> CalculateServersLoad()
        {
            var status = await _vpnConnectionService.Status(false);
            if (!ExternalCallValidator.CanDoExternalCall(status.State))
            {
                throw new LorbeRelCoreException(Exceptions.FailedToGetServersBecauseVpnState);
            }
            
            // The API call gets a token that cancels after 30 seconds. A duplicate Id in the
            // response makes ToDictionary throw, and UpdateServerLoads catches and logs that.
            using var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            var serversLoads = (await _apiServers.GetServersLoad(cancellationSource.Token)).ToArray();
            var idToLoadMapping = serversLoads.ToDictionary(x => x.Id, x => x.Load);
            var servers = (await _cachedServers.Servers()).ToArray();
            var loadedServers = new List<ServerDescription>();
                
            // Only cached servers whose id has a load entry are kept. For example, cached ids 1, 2
            // and 3 with loads for 1 and 3 return two servers, and that shorter list is what
            // overrides the cache.
            foreach (var server in servers)
            {
                if (idToLoadMapping.TryGetValue(server.ServerConnectRelatedInfo.Id, out var value))
                {
                    server.MetaData.UpdateLoad(value);
                    loadedServers.Add(server);
                }
            }

            return loadedServers.ToArray();
        }

        public void Dispose()
        {
            _periodicTask.Dispose();
        }

        private static TimeSpan GetServerLoadUpdateInterval()
        {
            return TimeSpan.FromMinutes(60);
        }
    }
}
