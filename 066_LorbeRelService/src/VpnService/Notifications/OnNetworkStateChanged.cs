/*
 * A MediatR notification and messaging event that carries a new VPN state and, optionally, the
 * protocol of the connection it concerns.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Service.VpnService.Notifications
{
    public class OnNetworkStateChanged : IEvent, INotification
    {
        public VpnState VPNState { get; }
        /// <summary>
        /// Only Connected counts as on, and every other state reports false.
        /// </summary>
        public bool IsVpnOn => VPNState == VpnState.Connected;

        /// <summary>
        /// The protocol of the connection whose state changed, when known.
        /// </summary>
        public VpnProtocolProxy? ConnectionProtocol { get; }

        /// <summary>
        /// Omitting the protocol leaves ConnectionProtocol null, which marks it as unknown.
        /// </summary>
        public OnNetworkStateChanged(VpnState vpnState, VpnProtocolProxy? connectionProtocol = null)
        {
            VPNState = vpnState;
            ConnectionProtocol = connectionProtocol;
        }
    }
}
