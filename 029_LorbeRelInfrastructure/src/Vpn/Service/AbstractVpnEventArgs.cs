/*
 * Base event data for VPN notifications. It carries the connection, its state and the time since
 * the last state change, all read-only and set once through derived constructors.
 */
using System;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Vpn.Service
{
    public abstract class AbstractVpnEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor is protected, so only subclasses can create these arguments. No value is
        /// checked, so a null connection is stored as given.
        /// </summary>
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
