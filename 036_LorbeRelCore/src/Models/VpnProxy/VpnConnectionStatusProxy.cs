/*
 * Status event arguments that pass the connection, state and duration to the base, leaving the
 * provider version null.
 */
using System;

namespace LorbeRel.Core.Models.VpnProxy
{
    public class VpnConnectionStatusProxy : AbstractVpnArgsProxy
    {
        public VpnConnectionStatusProxy(VpnConnectionProxy connection,
            VpnStateProxy state,
            TimeSpan vpnConnectionDuration) 
            : base(connection, state, vpnConnectionDuration)
        {
        }
    }
}
