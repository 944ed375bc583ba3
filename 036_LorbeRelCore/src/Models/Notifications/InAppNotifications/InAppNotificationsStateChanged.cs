/*
 * Event carrying the current set of notifications. The sequence is stored unmaterialized, so a
 * lazy query passed in runs again each time a handler enumerates it.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public sealed class InAppNotificationsStateChanged : IEvent
{
    public IEnumerable<InAppNotificationData> Notifications { get; }

    public InAppNotificationsStateChanged(
        IEnumerable<InAppNotificationData>  notifications)
    {
        Notifications = notifications;
    }
}
