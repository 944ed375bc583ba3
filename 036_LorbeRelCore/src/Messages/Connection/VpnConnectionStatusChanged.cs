using System;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Messages.Connection
{
    /// <summary>
    /// Represents a message required to send notification when vpn connection status changed through application.
    /// </summary>
    public sealed class VpnConnectionStatusChanged : AbstractVpnConnectionStatusChanged
    {
        /// <summary>
        /// Status change raised through the application; the service-side counterpart is
        /// VpnConnectionServiceStatusChanged.
        /// </summary>
        public VpnConnectionStatusChanged(ServerDescription serverDescription, VpnState state, TimeSpan lastStatusDuration, Guid connectionId, string vpnProviderVersion = null)
            : base(serverDescription, state, lastStatusDuration, connectionId, vpnProviderVersion)
        {
        }
    }
}
