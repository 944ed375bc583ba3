using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.CurrentNetwork;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

/// <summary>
/// The machine's network changed; carries the new network state.
/// </summary>
public sealed class NetworkInterfaceChanged : IEvent, INotification
{
    public NetworkInterfaceChanged(NetworkState networkState)
    {
        NetworkState = networkState;
    }

    public NetworkState NetworkState { get; }
}
