/*
 * Event recording an Auto flag and the pause's initial duration, both fixed at construction.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Connection;

public sealed class SnoozeResumeNotification : Event
{
    public SnoozeResumeNotification(bool auto, TimeSpan pauseInitialDuration)
    {
        Auto = auto;
        PauseInitialDuration = pauseInitialDuration;
    }

    public bool Auto { get; }

    public TimeSpan PauseInitialDuration { get; }
}
