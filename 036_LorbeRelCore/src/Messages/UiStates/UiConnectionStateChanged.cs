using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Messages.UiStates;

/// <summary>
/// Published whenever the connection state the UI shows changes; carries only the new state.
/// </summary>
public sealed class UiConnectionStateChanged : IEvent, INotification
{
    public UiConnectionStateChanged(UiConnectionState state)
    {
        State = state;
    }

    public UiConnectionState State { get; }
}
