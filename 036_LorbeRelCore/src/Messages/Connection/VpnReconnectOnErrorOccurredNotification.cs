/*
 * MediatR notification carrying reconnect error text and an error type. Each instance gets a fresh
 * random ConnectionId at construction, and every property stays settable afterwards.
 */
using System;
using MediatR;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Messages.Connection;

public sealed class VpnReconnectOnErrorOccurredNotification(string errorText, VpnReconnectErrorType vpnReconnectErrorType) : INotification
{
    public Guid ConnectionId { get; set; } = Guid.NewGuid();

    public string ErrorText { get; set; } = errorText;

    public VpnReconnectErrorType VpnReconnectErrorType { get; set; } = vpnReconnectErrorType;
}
