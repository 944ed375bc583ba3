using System;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Messages.Connection
{
    /// <summary>
    /// Represents a message required to send notification when vpn connection status changed through service.
    /// </summary>
    public sealed class VpnConnectionServiceStatusChanged : AbstractVpnConnectionStatusChanged
    {
        /// <summary>
        /// Status change reported through the service, as opposed to VpnConnectionStatusChanged,
        /// which is raised through the application; both carry the same data.
        /// </summary>
        public VpnConnectionServiceStatusChanged(ServerDescription serverDescription, VpnState state, TimeSpan lastStatusDuration,
            Guid connectionId, string vpnProviderVersion = null)
            : base(serverDescription, state, lastStatusDuration, connectionId, vpnProviderVersion)
        {
        }
    }
}
