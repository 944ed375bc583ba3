/*
 * Holds the result of a status query: the connection, its state and how long it has been in that
 * state.
 */
using System;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Vpn.WCFService
{
    /// <summary>
    ///     Current VPN connection status.
    /// </summary>
    public class VpnConnectionStatus
    {
        public VpnConnectionStatus(VpnConnection connection, VpnState state, TimeSpan durationSinceLastStateChange)
        {
            // A null connection is rejected, which is why callers with no active connection pass
            // an empty VpnConnection instead.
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
