/*
 * Event carrying the data of a dismissed interactive notification, stored as given and fixed at
 * construction.
 */
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.Other;

public sealed class InAppInteractiveNotificationDismissed : IEvent
{
    public InAppInteractiveNotificationDismissed(InAppNotificationData notification)
    {
        Notification = notification;
    }

    public InAppNotificationData Notification { get; }
}
