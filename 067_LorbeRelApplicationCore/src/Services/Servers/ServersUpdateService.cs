/*
 * Refreshes the full server list every hour through a periodic task started in the constructor,
 * but only while the VPN state allows external calls. Each run overwrites the server cache and
 * runs ConnectedServerMaintenanceStatusCheck against the composite server groups and the current
 * connection status. Depending on the result, it may prompt the user to reconnect. Afterwards an
 * UpdateServersRequested event is published whether or not the refresh succeeded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Core.Validation;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class ServersUpdateService : IDisposable
    {
        private readonly IServers _vpnServers;
        private readonly CachedServers _cachedServers;
        private readonly IVpnConnection _vpnConnection;
        private readonly ShellViewModel _shellViewModel;
        private readonly JoinedServerGroups _compositeServerGroups;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IEventFacade _eventFacade;
        private readonly IBareLorbeRelApiClient _apiServers;
        private readonly IPeriodicTask _periodicTask;
        private readonly IServerPicker _serverPicker;

        public ServersUpdateService(
            IServers vpnServers,
            CachedServers cachedServers,
            IVpnConnection vpnConnection,
            ShellViewModel shellViewModel,
            JoinedServerGroups compositeServerGroups,
            IPeriodicTaskFactory periodicTaskFactory,
            IBareLorbeRelApiClient apiServers,
            IServerPicker serverPicker,
            IEventFacade eventFacade)
        {
            _vpnServers = vpnServers;
            _cachedServers = cachedServers;
            _vpnConnection = vpnConnection;
            _shellViewModel = shellViewModel;
            _compositeServerGroups = compositeServerGroups;
            _apiServers = apiServers;
            _serverPicker = serverPicker;
            _eventFacade = eventFacade;
            _periodicTask = periodicTaskFactory.Create(GetServerUpdateInterval());
            _periodicTask.Start(GetServersTask, true);
        }

        public async Task<ServerDescription[]> GetServers()
        {
            // A null return marks a refresh skipped because the VPN state disallows external
            // calls; GetServersTask logs it as a failure.
            if (!IsValid(_vpnConnection.Status.State))
            {
                return null;
            }

            var updatedServers = await _vpnServers.Servers();
            await _cachedServers.OverrideCacheAsync(updatedServers);
            var check = await new ConnectedServerMaintenanceStatusCheck(
                    _compositeServerGroups.CreateCompositeServerGroups(),
                    _vpnConnection.Status, _serverPicker)
                .Check();
            // A null check result ends the run with the new list; otherwise the connected server's
            // status is fetched with a 60-second cancellation token.
            if (check == null)
            {
                return updatedServers;
            }
            var connectedServerId = _vpnConnection.Status.Description?.ServerConnectRelatedInfo?.Id;
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            // The status request is skipped when no server id is known. Any status other than
            // Unknown shows the reconnect popup, and the new list is returned in both cases.
            if (connectedServerId != null &&
                (await _apiServers.GetServerStatus(connectedServerId.Value, cts.Token)).Status != Status.Unknown)
            {
                await _shellViewModel.ShowReconnectRequiredPopup();
            }
            
            return updatedServers;
        }

        /// <summary>
        /// Uses the same validator as ServersLoadsUpdateService, so both refreshes follow the same
        /// VPN-state rules.
        /// </summary>
        public bool IsValid(VpnState state)
        {
            return ExternalCallValidator.CanDoExternalCall(state);
        }
        
        /// <summary>
        /// The update event is published even after a failed refresh, so listeners reload from
        /// whatever the cache holds; the publish is not awaited.
        /// </summary>
        public async Task GetServersTask()
        {
            if (await GetServers() == null)
            {
                _log.Error("Failed to get servers");
            }

            _eventFacade.Publish(new UpdateServersRequested()).SafeIgnore();
        }

        public void Dispose()
        {
            _periodicTask.Dispose();
        }

        private static TimeSpan GetServerUpdateInterval()
        {
            return TimeSpan.FromHours(1);
        }
    }
}
