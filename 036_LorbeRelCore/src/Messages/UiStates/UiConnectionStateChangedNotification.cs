/*
 * MediatR notification wrapping a single UiConnectionState that is set once at construction and
 * exposed read-only to handlers.
 */
using MediatR;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Messages.UiStates;

public sealed class UiConnectionStateChangedNotification : INotification
{
    public UiConnectionStateChangedNotification(UiConnectionState state)
    {
        State = state;
    }

    public UiConnectionState State { get; }
}
