/*
 * Notification base that fills title, body, icon, creation time, id and state from
 * InAppNotificationData; the second constructor takes title, body and icon from the caller instead
 * of the payload.
 */
using System;
using System.ComponentModel;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.InAppNotifications.Models;

public class InAppNotification : NotificationBase
{
    private string _title;

    protected InAppNotification(InAppNotificationData notificationData) : base(notificationData)
    {
        Body = notificationData.AppNotification.Body;
        ImagePath = notificationData.AppNotification.Icon;
        // NotificationData here is the object the base constructor just stored, so it is the same
        // as the argument.
        CreationTime = NotificationData.Created;
        Id = notificationData.Id;
        // State is set before IsNotificationShown because the flag is derived from it.
        State = notificationData.State;
        IsNotificationShown = State == InAppNotificationState.Shown;
        Title = notificationData.AppNotification.Title;
    }

    protected InAppNotification(InAppNotificationData notificationData,
        string title,
        string body,
        string icon)
        : base(notificationData)
    {
        Body = body;
        ImagePath = icon;
        CreationTime = NotificationData.Created;
        Id = notificationData.Id;
        State = notificationData.State;
        IsNotificationShown = State == InAppNotificationState.Shown;
        Title = title;
    }

    public string ImagePath { get; }

    public string Body { get; }

    [Browsable(false)]
    public string Title
    {
        get => _title;
        private set
        {
            if (string.Equals(_title, value, StringComparison.Ordinal))
            {
                return;
            }

            _title = value;
            NotifyOfPropertyChange(nameof(Title));
        }
    }
}
