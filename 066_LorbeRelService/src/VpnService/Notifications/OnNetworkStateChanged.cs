using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using Liberation.Vpn.VPN;

namespace LorbeRel.Service.VpnService.Notifications
{
    public class OnNetworkStateChanged : IEvent, INotification
    {
        public VpnState VPNState { get; }
        /// <summary>
        /// Any state other than Connected, including transitional ones, reports the VPN as off.
        /// </summary>
        public bool IsVpnOn => VPNState == VpnState.Connected;

        public OnNetworkStateChanged(VpnState vpnState)
        {
            VPNState = vpnState;
        }
    }
}
