/*
 * Starts VPN connections on request. Quick connect goes through the UI connection service with the
 * current standard server group, while every other connect overload passes its arguments unchanged
 * to ConnectToServerCommand. Two queries read the UI connection state, one to compare the VPN
 * state and one to check for an exit-node server.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Vpn;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Application.Core.Services.AutoConnect;

namespace LorbeRel.Application.Core.Services.Vpn
{
    public class VpnConnector : IVpnConnector, IHandle<ConnectRequestMessage>
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly Current<IServerGroup> _standardServers;
        private readonly ConnectToServerCommand _connectToServerCommand;
        private readonly IVpnConnection _vpnConnection;
        private readonly IFeatureConfigFacade _featureConfig;

        public VpnConnector(IUiVpnConnection uiVpnConnection, Current<IServerGroup> standardServers,
            ConnectToServerCommand connectToServerCommand, IVpnConnection vpnConnection, IFeatureConfigFacade featureConfig)
        {
            _uiVpnConnection = uiVpnConnection;
            _standardServers = standardServers;
            _connectToServerCommand = connectToServerCommand;
            _vpnConnection = vpnConnection;
            _featureConfig = featureConfig;
        }

        public async Task QuickConnectAsync()
        {
            // Quick connect does nothing while a connection is active, including when a
            // ConnectRequestMessage triggers it.
            if (_vpnConnection.IsActive())
            {
                return;
            }
            // The feature flag picks the flow. When it is enabled, quick-connect parameters are
            // built around the standard group and its query is passed; otherwise the group's
            // Connect method is handed to the UI connection as a delegate.
            if (await _featureConfig.IsConnectionFlowForSidepanelEnabled())
            {
                var args = new UiConnectParameters
                {
                    Group = _standardServers.Value(), UiConnectionType = UiConnectionType.QuickConnect,
                    ConnectionIntentType = ConnectionIntentType.QuickConnect
                };
                await _uiVpnConnection.Connect(_standardServers.Value().Query(), args);
            }
            else
            {
                await _uiVpnConnection.ConnectToQuickConnect(_standardServers.Value().Connect);
            }
        }

        public async Task Connect(int serverId, bool isJumplistAttempt)
        {
            await _connectToServerCommand.Connect(serverId, isJumplistAttempt);
        }

        public async Task ConnectByServerName(string serverName, bool isJumplistAttempt)
        {
            await _connectToServerCommand.ConnectByServerName(serverName, isJumplistAttempt);
        }

        public async Task Connect(string groupName, bool isJumplistAttempt)
        {
            await _connectToServerCommand.Connect(groupName, isJumplistAttempt);
        }

        public async Task Connect(bool isJumplistAttempt, bool isAutoConnectAttempt = false, bool isJumpListRecent = false)
        {
            await _connectToServerCommand.Connect(isJumplistAttempt, isAutoConnectAttempt, isJumpListRecent);
        }

        public async Task ConnectToRecent(string serverName, bool isJumplistAttempt)
        {
            await _connectToServerCommand.ConnectToRecent(serverName, isJumplistAttempt);
        }

        /// <summary>
        /// Every ConnectRequestMessage triggers a quick connect; the message contents and the
        /// cancellation token are not used.
        /// </summary>
        public async Task HandleAsync(ConnectRequestMessage message, CancellationToken cancellationToken)
        {
            await QuickConnectAsync();
        }

        public async Task<bool> IsConnectionState(VpnState state)
        {
            var status = await _uiVpnConnection.State();

            return status.State == state;
        }

        /// <summary>
        /// Returns true when the UI state has no server description or when its server is not an
        /// exit node. Only an exit-node server yields false, and the VPN state itself is not
        /// checked.
        /// </summary>
        public async Task<bool> IsConnectedToVpn()
        {
            var description = (await _uiVpnConnection.State()).ServerDescription;

            return description == null || !description.IsExitNode;
        }
    }
}
