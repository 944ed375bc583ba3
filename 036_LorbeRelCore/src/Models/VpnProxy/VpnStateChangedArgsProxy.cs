/*
 * State-change event arguments; the constructor takes the state before the connection, the reverse
 * of the base constructor's order, and swaps them when passing them on.
 */
using System;

namespace LorbeRel.Core.Models.VpnProxy
{
    public class VpnStateChangedArgsProxy : AbstractVpnArgsProxy
    {
        public VpnStateChangedArgsProxy(VpnStateProxy state, 
            VpnConnectionProxy connection,
            TimeSpan vpnConnectionDuration,
            string vpnProviderVersion) : base(connection, state, vpnConnectionDuration, vpnProviderVersion)
        {
        }
    }
}
