/*
 * An event carrying the reconnect error text and its type; ConnectionId is a fresh Guid made for
 * each instance, not one supplied by the caller.
 */
using System;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Messages.Connection
{
    public sealed class VpnReconnectOnErrorOccurred : IEvent
    {
        public VpnReconnectOnErrorOccurred(string errorText, VpnReconnectErrorType vpnReconnectErrorType)
        {
            ErrorText = errorText;
            VpnReconnectErrorType = vpnReconnectErrorType;
            ConnectionId = Guid.NewGuid();
        }

        public Guid ConnectionId { get; }

        public string ErrorText { get; }

        public VpnReconnectErrorType VpnReconnectErrorType { get; }
    }
}
