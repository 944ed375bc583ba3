/*
 * Event data for a VPN state change; it carries only the base connection, state and elapsed time.
 */
using System;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Vpn.WCFService
{
    public sealed class VpnStateChangedArgs : AbstractVpnEventArgs
    {
        public VpnStateChangedArgs(VpnConnection connection, VpnState state, TimeSpan durationSinceLastStateChange) :
            base(connection, state, durationSinceLastStateChange)
        {
        }
    }
}
