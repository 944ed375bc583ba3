/*
 * Base for VPN event argument types that carry a connection, a state, how long the connection has
 * lasted, and an optional provider version that defaults to null. All four are set once by the
 * constructor, because their setters are private.
 */
using System;

namespace LorbeRel.Core.Models.VpnProxy
{
    public abstract class AbstractVpnArgsProxy
    {
        protected AbstractVpnArgsProxy(VpnConnectionProxy connection,
            VpnStateProxy state,
            TimeSpan vpnConnectionDuration,
            string vpnProviderVersion = null)
        {
            Connection = connection;
            State = state;
            VpnConnectionDuration = vpnConnectionDuration;
            VPNProviderVersion = vpnProviderVersion;
        }

        public VpnConnectionProxy Connection { get; private set; }

        public VpnStateProxy State { get; private set; }

        public TimeSpan VpnConnectionDuration { get; private set; }
        public string VPNProviderVersion { get; private set; }
    }
}
