/*
 * Sealed concrete arguments for a VPN status change; the constructor passes server, state,
 * duration, connection id and the optional provider version straight to the abstract base.
 */
using System;
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Core.Models.Vpn
{
    public sealed class VpnConnectionStatusChangedEventArgs : AbstractVpnConnectionStatusChangedArgs
    {
        public VpnConnectionStatusChangedEventArgs(IServer server, VpnState state, TimeSpan vpnConnectionDuration,
            Guid connectionId, string vpnProviderVersion = null)
            : base(server, state, vpnConnectionDuration, connectionId, vpnProviderVersion)
        {
        }
    }
}
