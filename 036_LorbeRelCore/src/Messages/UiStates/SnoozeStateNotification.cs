/*
 * MediatR notification carrying a snoozed flag and a retry flag, both set by the constructor and
 * still mutable afterwards through public setters.
 */
using MediatR;

namespace LorbeRel.Core.Messages.UiStates;

public sealed class SnoozeStateNotification : INotification
{
    public SnoozeStateNotification(bool snoozed, bool retry)
    {
        Snoozed = snoozed;
        Retry = retry;
    }

    public bool Retry { get; set; }
    public bool Snoozed { get; set; }
}
