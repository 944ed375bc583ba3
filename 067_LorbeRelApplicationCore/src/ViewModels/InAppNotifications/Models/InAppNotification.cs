/*
 * Represents one notification in the list, built from its data. At construction it copies the
 * notification's state, title and body, and setting State raises a property change. One
 * constructor takes the body and icon from the AppNotification; the other takes explicit title,
 * body and icon.
 */
using LorbeRel.Core.Models.InAppNotifications;
using System;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications.Models;

public class InAppNotification : DefaultInAppNotification
{
    private InAppNotificationState _state;

    protected InAppNotification(InAppNotificationData notificationData) : base(notificationData.AppNotification.Body, notificationData.AppNotification.Icon)
    {
        NotificationData = notificationData;
        // State is a copy taken here. Setting NotificationData.State later, as the popup does when
        // it marks new items as Shown, leaves this property unchanged.
        State = notificationData.State;
        Title = NotificationData.AppNotification?.Title;
        Body = NotificationData.AppNotification?.Body;
    }

    protected InAppNotification(InAppNotificationData notificationData, string title, string body, string icon) : base(body, icon)
    {
        NotificationData = notificationData;
        State = notificationData.State;
        Title = title;
        Body = body;
    }

    public string? Title { get; private set; }
    public string? Body { get; private set; }
    public InAppNotificationData NotificationData { get; }

    public InAppNotificationState State
    {
        get => _state;
        set => Set(ref _state, value);
    }

    /// <summary>
    /// Returns Created without any conversion to UTC.
    /// </summary>
    public DateTime CreationTime => NotificationData.Created;
}
