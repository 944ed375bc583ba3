using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

/// <summary>
/// Published whenever the VPN connection state changes.
/// </summary>
public sealed class VpnConnectionStateChanged : IEvent, INotification
{
    public VpnConnectionStateChanged(VpnConnectionState state, bool suspendAutoConnect = false)
    {
        State = state;
        SuspendAutoConnect = suspendAutoConnect;
    }

    public VpnConnectionState State { get; }

    /// <summary>
    /// The change came from the user, so auto-connect must not undo it.
    /// </summary>
    public bool SuspendAutoConnect { get; }
}
