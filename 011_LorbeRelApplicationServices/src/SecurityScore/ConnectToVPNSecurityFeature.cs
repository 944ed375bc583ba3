/*
 * Reports whether a VPN connection counts toward the security score, and lets the score screen
 * start one. IsEnabled reads the current state from the connection-state service. It is true only
 * when the app is connected to a server whose connect info marks it as not an exit node. Connect
 * drops any existing connection first, tagging the disconnect as coming from the security score
 * wizard, and then quick-connects. As a handler for connection-state changes, it tells the UI
 * whether a connection is in progress. Once the state settles to connected or disconnected, it
 * also publishes FeatureScoreChanged so the score is recalculated.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.SecurityScore
{
    public class ConnectToVPNSecurityFeature : IConnectToVPNSecurityFeature, BrareVan.Communication.InProcess.IEventHandler<VpnConnectionStateChanged>
    {
        private readonly IVpnConnectionController _connection;
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;

        public ConnectToVPNSecurityFeature(IVpnConnectionController connection, IEventFacade eventFacade,
            IVpnConnectionStateService vpnConnectionStateService)
        {
            _connection = connection;
            _eventFacade = eventFacade;
            _vpnConnectionStateService = vpnConnectionStateService;
        }

        /// <summary>
        /// This is the largest weight among the score features: with only this feature (8) and the
        /// kill switch (2) available and just the VPN on, the score is 100*8/10 = 80.
        /// </summary>
        public int Weight => 8;
        
        public Task<bool> IsAvailable()
        {
            return Task.FromResult(true);
        }

        public Task<bool> IsEnabled()
        {
            var connectionState = _vpnConnectionStateService.CurrentState;
            if (connectionState.State != VpnState.Connected)
            {
                return Task.FromResult(false);
            }

            // A null ActiveServer makes this null == false, which is false, so a connected state
            // with no known server scores nothing, and neither does an exit-node server.
            return Task.FromResult(connectionState.ActiveServer?.ServerConnectRelatedInfo.IsExitNode == false);
        }
        
        public Task<VpnState> GetVpnState()
        {
            return Task.FromResult(_vpnConnectionStateService.VpnState);
        }

        public async Task Connect(string calledFrom)
        {
            if (_vpnConnectionStateService.VpnState == VpnState.Connected)
            {
                await _connection.Disconnect(new DisconnectAnalyticsData
                {
                    Origin = DisconnectOrigin.Security_score_wizard
                });
            }

            await _connection.QuickConnectAsync(calledFrom);
        }

        public async Task Handle(VpnConnectionStateChanged notification, CancellationToken token)
        {
            // Any state other than these three publishes nothing, so it neither flags progress to
            // the UI nor triggers a recalculation.
            switch (notification.State.State)
            {
                case VpnState.Connecting:
                    await _eventFacade.PublishOnUIThreadAsync(new VpnConnectionFeatureStateChanged(true));
                    break;
                case VpnState.Disconnected:
                case VpnState.Connected:
                    await _eventFacade.PublishOnUIThreadAsync(new VpnConnectionFeatureStateChanged(false));
                    _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
                    break;
            }

            await Task.CompletedTask;
        }
    }
}
