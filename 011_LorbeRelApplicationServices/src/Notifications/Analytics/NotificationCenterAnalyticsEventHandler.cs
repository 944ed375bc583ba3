/*
 * Turns in-app and notification-center UI events into analytics reports. Each event arrives
 * through an IEventHandler implementation, and the handler either publishes an analytics event
 * through _eventFacade without waiting for it or passes the data to a reporting helper. Item names
 * come from NotificationAnalyticsLabelFormatter, which combines the click source, a label and the
 * notification origin. When that name is blank, nothing is reported.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Shared;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Enums;
using FendaTo.Core.Enums;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public partial class NotificationCenterAnalyticsEventHandler :
    IEventHandler<InAppNotificationShown>,
    IEventHandler<InAppNotificationDetailsOpened>,
    IEventHandler<InAppNotificationDetailsClosed>,
    IEventHandler<InAppInteractiveNotificationClicked>,
    IEventHandler<InAppSingleNotificationStateChanged>,
    IEventHandler<InAppInteractiveNotificationDismissed>,
    IEventHandler<NotificationCenterNotificationShown>,
    IEventHandler<NotificationCenterNotificationProceeded>,
    IEventHandler<NotificationCenterInteractiveNotificationButtonClicked>,
    IEventHandler<NotificationCenterInteractiveNotificationHyperlinkClicked>,
    IEventHandler<NotificationCenterNotificationClosed>
{
    private IBridaLiaAnalytics _analytics;
    private IEventFacade _eventFacade;

    public NotificationCenterAnalyticsEventHandler(IBridaLiaAnalytics analytics, IEventFacade eventFacade)
    {
        _analytics = analytics;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Because this async method has no await, it runs synchronously, and its task is already
    /// complete, or faulted, when it returns.
    /// </summary>
    public async Task Handle(InAppNotificationShown notification, CancellationToken token)
    {
        SendShowNotificationsAnalytics(notification);
    }

    public async Task Handle(InAppInteractiveNotificationClicked notification, CancellationToken token)
    {
        SendClickNotificationAnalytics(notification);
    }

    /// <summary>
    /// A prebuilt AnalyticsEvent on the notification takes priority. Only when it is null is a
    /// button-click report built from the title, origin and action name, with NotificationAction as
    /// the source.
    /// </summary>
    public Task Handle(NotificationCenterNotificationProceeded notification, CancellationToken token)
    {
        if (notification.AnalyticsEvent is not null)
        {
            // The publish is not awaited, which is why the handler can return a completed task.
            _eventFacade.PublishAndForget(notification.AnalyticsEvent, token);
        }
        else
        {
            SendButtonClickAnalytics(
                InAppInteractiveNotificationClickedSource.NotificationAction,
                notification.NotificationTitle,
                notification.Origin,
                notification.ActionName);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Button clicks and hyperlink clicks, handled next, both report through the same helper, keyed
    /// only by AnalyticsKey.
    /// </summary>
    public Task Handle(NotificationCenterInteractiveNotificationButtonClicked notification, CancellationToken cancellationToken)
    {
        SendInteractiveNotificationActionAnalytics(notification.AnalyticsKey);
        return Task.CompletedTask;
    }

    public Task Handle(NotificationCenterInteractiveNotificationHyperlinkClicked notification, CancellationToken cancellationToken)
    {
        SendInteractiveNotificationActionAnalytics(notification.AnalyticsKey);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Being static, this helper cannot reach _eventFacade, so the caller supplies the reporting
    /// step as analyticsAction. popupType is passed to that action unchanged, and the action runs
    /// only for a non-blank item name.
    /// </summary>
    private static void SendAnalytics(
        InAppInteractiveNotificationClickedSource notificationClickedSource,
        string label,
        PopupType popupType,
        NotificationOrigin origin,
        Action<PopupType, string> analyticsAction)
    {
        string analyticsItemName = NotificationAnalyticsLabelFormatter.GetItemName(notificationClickedSource, label, origin);
        if (!analyticsItemName.IsNullOrWhiteSpace())
        {
            analyticsAction(popupType, analyticsItemName);
        }
    }

    private void SendButtonClickAnalytics(
        InAppInteractiveNotificationClickedSource notificationSource,
        string parentFormName,
        NotificationOrigin origin,
        string actionName)
    {
        // This check uses IsNullOrEmpty, so a whitespace-only action name such as " " passes it
        // and is still reported.
        if (string.IsNullOrEmpty(actionName))
        {
            return;
        }

        string analyticsItemName = NotificationAnalyticsLabelFormatter.GetItemName(notificationSource, parentFormName, origin);
        if (analyticsItemName.IsNullOrWhiteSpace())
        {
            return;
        }

        // Passing default instead of a caller token means cancelling the triggering event never
        // cancels this publish.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, actionName, analyticsItemName, null), default);
    }
}
