/*
 * Event carrying the data of the notification whose close control was clicked, fixed at
 * construction.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.Other;

public class InAppInteractiveNotificationCloseClicked : IBaseEvent
{
    public InAppInteractiveNotificationCloseClicked(InAppNotificationData notification)
    {
        Notification = notification;
    }

    public InAppNotificationData Notification { get; }
}
