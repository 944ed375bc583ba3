/*
 * Turns notification lifecycle events into analytics calls. Each handler picks a source, a label,
 * a popup type and an origin, and hands SendAnalytics a callback. That callback makes the matching
 * _analytics call with the popup type and label it receives. Where a notification carries its own
 * prepared analytics event, that event is published instead. Every handler returns an already
 * completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using FendaTo.Core.Enums;

namespace LorbeRel.Application.Services.Notifications.Analytics;

/// <summary>
/// The handlers the class declares beyond NotificationCenterAnalyticsEventHandler.cs. In-app
/// notifications are labelled from their analytics label, title or message id; push notifications
/// forward their own analytics event when they carry one.
/// </summary>
public partial class NotificationCenterAnalyticsEventHandler
{
    public Task Handle(InAppNotificationDetailsOpened notification, CancellationToken token)
    {
        // Only this in-app handler takes the source from the event; the close, state-change and
        // dismiss handlers below always report List.
        SendAnalytics(notification.SourceType, GetLabel(notification.Notification), PopupType.InApp, notification.Notification.Origin,
            (popupType, label) => _analytics.NotificationShowed(popupType, false, label));
        return Task.CompletedTask;
    }

    public Task Handle(InAppNotificationDetailsClosed notification, CancellationToken token)
    {
        SendAnalytics(InAppInteractiveNotificationClickedSource.List, GetLabel(notification.Notification), PopupType.InApp, notification.Notification.Origin,
            (popupType, label) => _analytics.NotificationClosed(popupType, false, label));
        return Task.CompletedTask;
    }

    /// <summary>
    /// The state is changed on the notification before this event is published, so it is the new state.
    /// </summary>
    public Task Handle(InAppSingleNotificationStateChanged notification, CancellationToken token)
    {
        // The state's enum name becomes the first argument, and an empty string fills the fourth.
        SendAnalytics(InAppInteractiveNotificationClickedSource.List, GetLabel(notification.Notification), PopupType.InApp, notification.Notification.Origin,
            (popupType, label) => _analytics.Notification(notification.Notification.State.ToString(), popupType, label, string.Empty, false));
        return Task.CompletedTask;
    }

    public Task Handle(InAppInteractiveNotificationDismissed notification, CancellationToken token)
    {
        // Dismissing reports NotificationClosed with the same arguments as closing the details.
        SendAnalytics(InAppInteractiveNotificationClickedSource.List, GetLabel(notification.Notification), PopupType.InApp, notification.Notification.Origin,
            (popupType, label) => _analytics.NotificationClosed(popupType, false, label));
        return Task.CompletedTask;
    }

    public Task Handle(NotificationCenterNotificationShown notification, CancellationToken token)
    {
        // A prepared event replaces the generic show call entirely; it is published with the
        // handler's token and not awaited.
        if (notification.AnalyticsEvent is not null)
        {
            _eventFacade.PublishAndForget(notification.AnalyticsEvent, token);
        }
        else
        {
            // Push notifications are labelled by their title alone, not through
            // NotificationAnalyticsLabelFormatter.
            SendAnalytics(InAppInteractiveNotificationClickedSource.Push, notification.NotificationTitle, PopupType.Push, notification.Origin,
                (popupType, label) => _analytics.NotificationShowed(popupType, false, label));
        }

        return Task.CompletedTask;
    }

    public Task Handle(NotificationCenterNotificationClosed notification, CancellationToken token)
    {
        // Closing a push notification has no prepared-event branch; it always goes through
        // SendAnalytics.
        SendAnalytics(InAppInteractiveNotificationClickedSource.Push, notification.NotificationTitle, PopupType.Push, notification.Origin,
            (popupType, label) => _analytics.NotificationClosed(popupType, false, label));
        return Task.CompletedTask;
    }

    private void SendShowNotificationsAnalytics(InAppNotificationShown notification)
    {
        InAppNotificationData data = notification.InAppNotificationData;
        // ShowAnalytics replaces the generic show call; unlike the push handler, this path
        // publishes without a cancellation token.
        if (data.ShowAnalytics is not null)
        {
            _eventFacade.PublishAndForget(data.ShowAnalytics);
            return;
        }

        SendAnalytics(notification.Source, GetLabel(data), PopupType.InApp, data.Origin,
            (popupType, label) => _analytics.NotificationShowed(popupType, false, label));
    }

    private void SendClickNotificationAnalytics(InAppInteractiveNotificationClicked notification)
    {
        InAppNotificationData data = notification.Notification;
        // InteractionAnalytics likewise replaces the click call, which takes the label before the
        // popup type.
        if (data.InteractionAnalytics is not null)
        {
            _eventFacade.PublishAndForget(data.InteractionAnalytics);
            return;
        }

        SendAnalytics(notification.NotificationSource, GetLabel(data), PopupType.InApp, data.Origin,
            (popupType, label) => _analytics.NotificationClicked(label, popupType));
    }

    private void SendInteractiveNotificationActionAnalytics(string analyticsKey)
    {
        // Null, empty or whitespace keys send nothing; any other key becomes a button analytics
        // event.
        if (string.IsNullOrWhiteSpace(analyticsKey))
        {
            return;
        }

        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, analyticsKey));
    }

    /// <summary>
    /// Label, title and message id are passed to the formatter in that order.
    /// </summary>
    private static string GetLabel(InAppNotificationData notification)
        => NotificationAnalyticsLabelFormatter.GetLabel(notification.AppNotification.Label, notification.AppNotification.Title, notification.MessageId);
}
