/*
 * Event data for a VPN state change. It adds nothing beyond the connection, state and duration
 * held by the base class.
 */
using System;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Vpn.Service
{
    public sealed class VpnStateChangedArgs : AbstractVpnEventArgs
    {
        public VpnStateChangedArgs(VpnConnection connection, VpnState state, TimeSpan durationSinceLastStateChange)
            : base(connection, state, durationSinceLastStateChange)
        {
        }
    }
}
