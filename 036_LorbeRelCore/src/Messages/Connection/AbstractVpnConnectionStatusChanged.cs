/*
 * Base for VPN connection status events. It captures the server, VPN state, connection duration,
 * connection id and an optional provider version at construction and exposes them read-only. It
 * implements IEvent and MediatR's INotification, so subclasses can be published through MediatR to
 * notification handlers.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using System;

namespace LorbeRel.Core.Messages.Connection
{
    public abstract class AbstractVpnConnectionStatusChanged : IEvent, INotification
    {
        protected AbstractVpnConnectionStatusChanged(ServerDescription server, VpnState state, TimeSpan vpnConnectionDuration, Guid connectionId, string vpnProviderVersion = null)
        {
            ServerDescription = server;
            State = state;
            VpnConnectionDuration = vpnConnectionDuration;
            ConnectionId = connectionId;
            // Stays null when the caller omits the version.
            VPNProviderVersion = vpnProviderVersion;
        }

        public Guid ConnectionId { get; }

        public ServerDescription ServerDescription { get; }

        public VpnState State { get; }

        public TimeSpan VpnConnectionDuration { get; }

        public string VPNProviderVersion { get; }
    }
}
