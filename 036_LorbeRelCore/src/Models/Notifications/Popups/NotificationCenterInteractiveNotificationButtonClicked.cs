/*
 * Extends the interactive click event with an analytics key. Base fields go through the parent
 * constructor first. The key here is read-only, unlike the settable key on the hyperlink click
 * event.
 */
using System;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;

namespace LorbeRel.Core.Models.Notifications.Popups;

public class NotificationCenterInteractiveNotificationButtonClicked : InAppInteractiveNotificationClicked
{
    public NotificationCenterInteractiveNotificationButtonClicked(
        string analyticsKey,
        InAppNotificationData notification,
        InAppInteractiveNotificationClickedSource notificationSource,
        TimeSpan? timeTaken = null,
        InAppNotificationAction notificationActionRequested = null)
        : base(notification, notificationSource, timeTaken, notificationActionRequested)
    {
        AnalyticsKey = analyticsKey;
    }

    public string AnalyticsKey { get; }
}
