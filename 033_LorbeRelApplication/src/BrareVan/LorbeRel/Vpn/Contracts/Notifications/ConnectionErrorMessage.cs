using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

/// <summary>
/// A VPN connection failed; carries the message shown to the user and whether the server was a
/// meshnet exit node.
/// </summary>
public sealed class ConnectionErrorMessage : IEvent, INotification
{
    public ConnectionErrorMessage(string userMessage, VpnErrorType errorType, bool isExitNode)
    {
        UserMessage = userMessage;
        ErrorType = errorType;
        IsExitNode = isExitNode;
    }

    public string UserMessage { get; }

    public VpnErrorType ErrorType { get; }

    public bool IsExitNode { get; }
}
