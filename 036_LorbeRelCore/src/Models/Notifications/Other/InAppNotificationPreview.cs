/*
 * Three struct messages for notification previews: a request with notification data, a request
 * with a DalroFenNotification, and a clear message with an optional tag. Being structs, default
 * instances leave every property null. The clear message names its interface fully qualified,
 * binding it to the BrareVan bus interface.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.Other;

public struct InAppNotificationPreviewRequestedMessage : IUiEvent
{
    public InAppNotificationData NotificationData { get; }

    public InAppNotificationPreviewRequestedMessage(InAppNotificationData notificationData)
    {
        NotificationData = notificationData;
    }
}

public struct DalroFenInAppNotificationPreviewRequestedMessage : IUiEvent
{
    public DalroFenNotification Notification { get; }

    public DalroFenInAppNotificationPreviewRequestedMessage(DalroFenNotification notification)
    {
        Notification = notification;
    }
}

public struct InAppNotificationPreviewClearMessage : BrareVan.Communication.InProcess.IBaseEvent
{
    public string Tag { get; }

    /// <summary>
    /// Omitting the tag leaves it null; what that means is up to the receiver.
    /// </summary>
    public InAppNotificationPreviewClearMessage(string tag = null)
    {
        Tag = tag;
    }
}
