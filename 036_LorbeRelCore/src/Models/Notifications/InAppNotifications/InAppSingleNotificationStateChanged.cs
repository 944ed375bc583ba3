/*
 * Event carrying one notification's data after its state changed, stored as given and fixed at
 * construction.
 */
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public sealed class InAppSingleNotificationStateChanged : IEvent
{
    public InAppNotificationData Notification { get; }

    public InAppSingleNotificationStateChanged(
        InAppNotificationData notification)
    {
        Notification = notification;
    }
}
