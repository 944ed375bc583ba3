/*
 * Event holding the original pause length when a pause ends early, fixed at construction.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Connection;

public sealed class PauseAbortedNotification : Event
{
    public PauseAbortedNotification(TimeSpan initialDuration)
    {
        InitialDuration = initialDuration;
    }

    public TimeSpan InitialDuration { get; }
}
