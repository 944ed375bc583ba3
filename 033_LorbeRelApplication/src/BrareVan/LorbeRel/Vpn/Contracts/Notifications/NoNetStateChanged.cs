using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

/// <summary>
/// The device gained or lost its network connection.
/// </summary>
public sealed class NoNetStateChanged : IEvent
{
    public NoNetStateChanged(bool isConnectedToNetwork)
    {
        IsConnectedToNetwork = isConnectedToNetwork;
    }

    public bool IsConnectedToNetwork { get; }
}
