/*
 * Pairs a connection with its current VPN state and the time since that state began, as a plain
 * read-only result.
 */
using System;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Vpn.Service
{
    public class VpnConnectionStatus
    {
        public VpnConnectionStatus(VpnConnection connection, VpnState state, TimeSpan durationSinceLastStateChange)
        {
            // Unlike the event arguments, this rejects a null connection before any property is
            // set.
            Guard.NotNull(connection, nameof(connection));
            Connection = connection;
            State = state;
            DurationSinceLastStateChange = durationSinceLastStateChange;
        }

        public VpnConnection Connection { get; }
        public VpnState State { get; }
        public TimeSpan DurationSinceLastStateChange { get; }
    }
}
