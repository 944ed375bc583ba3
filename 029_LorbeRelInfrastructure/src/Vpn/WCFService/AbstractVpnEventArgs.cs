/*
 * Base event data shared by VPN state-change and error events. It carries the connection, the new
 * state and the time elapsed since the previous state change, all set once by subclasses.
 */
using System;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Vpn.WCFService
{
    public abstract class AbstractVpnEventArgs : EventArgs
    {
        protected AbstractVpnEventArgs(VpnConnection connection, VpnState state, TimeSpan durationSinceLastStateChange)
        {
            Connection = connection;
            State = state;
            DurationSinceLastStateChange = durationSinceLastStateChange;
        }

        public VpnConnection Connection { get; }
        public VpnState State { get; }
        public TimeSpan DurationSinceLastStateChange { get; }
    }
}
