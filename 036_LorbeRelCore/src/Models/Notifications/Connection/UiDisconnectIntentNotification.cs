/*
 * Event with one TelioAdapterFailure flag, which the parameterless constructor leaves false.
 */
using MediatR;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class UiDisconnectIntentNotification : Event
{
    public bool TelioAdapterFailure { get; }

    public UiDisconnectIntentNotification(bool telioAdapterFailure)
    {
        TelioAdapterFailure = telioAdapterFailure;
    }

    public UiDisconnectIntentNotification()
    {
    }
}
