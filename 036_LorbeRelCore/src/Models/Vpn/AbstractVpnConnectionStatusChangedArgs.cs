using System;
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Core.Models.Vpn
{
    /// <summary>
    /// What every VPN state or error event carries: the server, the state it reached, how long the
    /// connection lasted, the id of the connection attempt and the VPN provider's version.
    /// </summary>
    public abstract class AbstractVpnConnectionStatusChangedArgs : EventArgs
    {
        protected AbstractVpnConnectionStatusChangedArgs(IServer server, VpnState state, TimeSpan vpnConnectionDuration,
            Guid connectionId, string vpnProviderVersion = null)
        {
            Server = server;
            State = state;
            VpnConnectionDuration = vpnConnectionDuration;
            ConnectionId = connectionId;
            VPNProviderVersion = vpnProviderVersion;
        }

        public IServer Server { get; }

        public VpnState State { get; }

        public TimeSpan VpnConnectionDuration { get; }

        public Guid ConnectionId { get; }

        public string VPNProviderVersion { get; }
    }
}
