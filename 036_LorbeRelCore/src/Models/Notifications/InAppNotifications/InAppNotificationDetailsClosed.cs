/*
 * Event pairing a notification's data with an optional active time. TimeActive stays null when the
 * caller omits it, so handlers must allow for no duration.
 */
using System;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public sealed class InAppNotificationDetailsClosed : IEvent
{
    public InAppNotificationData Notification { get; }
    public TimeSpan? TimeActive { get;  }

    public InAppNotificationDetailsClosed(InAppNotificationData notification, TimeSpan? timeActive = null)
    {
        Notification = notification;
        TimeActive = timeActive;
    }
}
