/*
 * Event holding the pause length set at pause start, fixed at construction and readable only
 * afterwards.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Connection;

public sealed class ConnectionPauseNotification : Event
{
    public ConnectionPauseNotification(TimeSpan initialDuration)
    {
        InitialDuration = initialDuration;
    }

    public TimeSpan InitialDuration { get; }
}
