/*
 * Turns notification-center and in-app notification events into analytics calls, using a delegate
 * to NotificationCenterEventsEnabled that is given to the base handler. Most handlers go through
 * SendAnalytics. It builds the item name with NotificationAnalyticsLabelFormatter.GetItemName and
 * only invokes the supplied analytics callback when that name is not blank. The proceeded event
 * goes through SendButtonClickAnalytics, and the dismissed event calls ButtonClicked directly.
 * Events about notification details and single-notification state are pinned to the FromList
 * source and the NotificationCenter popup type, so their item names always begin with "list_".
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FendaTo.Core.Analytics;
using FendaTo.Core.Enums;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class NotificationCenterAnalyticsEventHandler
    : BaseAnalyticsHandler, 
        IEventHandler<InAppNotificationShown>,
        IEventHandler<NotificationCenterNotificationShown>,
        IEventHandler<InAppInteractiveNotificationClicked>,
        IEventHandler<InAppNotificationDetailsClosed>,
        IEventHandler<NotificationCenterNotificationProceeded>,
        IEventHandler<NotificationCenterNotificationClosed>,
        IEventHandler<InAppSingleNotificationStateChanged>,
        IEventHandler<InAppInteractiveNotificationDismissed>,
        IEventHandler<InAppNotificationDetailsOpened>
{
    private readonly IBridaLiaAnalytics _analytics;

    public NotificationCenterAnalyticsEventHandler(IBridaLiaAnalytics analytics, IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.NotificationCenterEventsEnabled(c))
    {
        _analytics = analytics;
    }

    /// <summary>
    /// Takes the source from the event, but the popup type is always NotificationCenter here.
    /// </summary>
    public async Task Handle(InAppNotificationShown notification, CancellationToken token) => await base.Handle(
        () =>
        {
            SendAnalytics(notification.Source, notification.NotificationTitle, PopupType.NotificationCenter, notification.Origin,
                (popupType, label) => _analytics.NotificationShowed(popupType, false, label));
        },
        token);

    /// <summary>
    /// Uses ParentFormName rather than the notification title as the label, so the item name
    /// follows the form that was clicked.
    /// </summary>
    public async Task Handle(InAppInteractiveNotificationClicked notification, CancellationToken token) => await base.Handle(
        () =>           
        {
            SendAnalytics(notification.Source, notification.ParentFormName, PopupType.NotificationCenter, notification.Origin,
                (popupType, label) => _analytics.NotificationClicked(label, popupType));
        },
        token);

    /// <summary>
    /// Details are closed from the list view, so the source is fixed to FromList: title "Promo"
    /// from the app becomes "list_Promo_from_app".
    /// </summary>
    public async Task Handle(InAppNotificationDetailsClosed notification, CancellationToken token) => await base.Handle(
        () =>
        {
            SendAnalytics(InAppInteractiveNotificationClickedSource.FromList, notification.Title, PopupType.NotificationCenter, notification.Origin,
                (popupType, label) => _analytics.NotificationClosed(popupType, false, label));
        },
        token);
    
    /// <summary>
    /// Unlike InAppNotificationShown, the popup type comes from the event itself.
    /// </summary>
    public async Task Handle(NotificationCenterNotificationShown notification, CancellationToken token) => await base.Handle(
        () =>
        {
            SendAnalytics(notification.Source, notification.NotificationTitle, notification.PopupType, notification.Origin,
                (popupType, label) => _analytics.NotificationShowed(popupType, false, label));
        },
        token);
    
    /// <summary>
    /// Always treated as a push source, so the item becomes
    /// "push_&lt;title&gt;_from_&lt;origin&gt;". ActionName is reported as the clicked button.
    /// </summary>
    public async Task Handle(NotificationCenterNotificationProceeded notification, CancellationToken token) => await base.Handle(() =>
    {
        var title = notification.NotificationTitle;
        SendButtonClickAnalytics(InAppInteractiveNotificationClickedSource.FromPush, title, notification.Origin, notification.ActionName);
    }, token);

    /// <summary>
    /// Like the shown case, the popup type comes from the event rather than being fixed.
    /// </summary>
    public async Task Handle(NotificationCenterNotificationClosed notification, CancellationToken token) => await base.Handle(
        () =>
        {
            SendAnalytics(notification.Source, notification.NotificationTitle, notification.PopupType, notification.Origin,
                (popupType, label) => _analytics.NotificationClosed(popupType, false, label));
        },
        token);

    /// <summary>
    /// Reports the new state's ToName value as the action, with the item name as the label and an
    /// empty string for the fourth argument.
    /// </summary>
    public async Task Handle(InAppSingleNotificationStateChanged notification, CancellationToken token) => await base.Handle(
        () =>
        {
            SendAnalytics(InAppInteractiveNotificationClickedSource.FromList, notification.Title, PopupType.NotificationCenter, notification.Origin,
                (popupType, label) => _analytics.Notification(notification.NewState.ToName(), popupType, label, string.Empty, false));
        },
        token);

    /// <summary>
    /// Skips SendAnalytics, so ButtonClicked is called with AnalyticsNames.Dismiss even when a
    /// blank title makes GetItemName return an empty string.
    /// </summary>
    public async Task Handle(InAppInteractiveNotificationDismissed notification, CancellationToken token) => await base.Handle(
        () =>
            _analytics.ButtonClicked(
                NotificationAnalyticsLabelFormatter.GetItemName(notification.Source, notification.NotificationTitle, notification.Origin),
                AnalyticsNames.Dismiss),
        token);

    /// <summary>
    /// Calls base.Handle without passing cancellationToken.
    /// </summary>
    public async Task Handle(InAppNotificationDetailsOpened notification, CancellationToken cancellationToken) => await base.Handle(
        () =>
        {
            SendAnalytics(InAppInteractiveNotificationClickedSource.FromList, notification.Title, PopupType.NotificationCenter, notification.Origin,
                (popupType, label) => _analytics.NotificationShowed(popupType, false, label));
        });

    /// <summary>
    /// The item name built from the label is what reaches the callback's string argument, and
    /// popupType is passed through unchanged. For example, FromSmallNotification with "Sale" and
    /// Browser invokes the callback with "small_Sale_from_NC".
    /// </summary>
    private static void SendAnalytics(
        InAppInteractiveNotificationClickedSource notificationClickedSource,
        string label,
        PopupType popupType,
        NotificationOrigin origin,
        Action<PopupType, string> analyticsAction)
    {
        var item = NotificationAnalyticsLabelFormatter.GetItemName(notificationClickedSource, label, origin);

        if (!item.IsNullOrWhiteSpace())
            analyticsAction.Invoke(popupType, item);
    }

    /// <summary>
    /// Has two guards. A null or empty actionName returns first, but a whitespace-only one passes.
    /// A blank item name then also returns before ButtonClicked.
    /// </summary>
    private void SendButtonClickAnalytics(InAppInteractiveNotificationClickedSource notificationSource, string parentFormName, NotificationOrigin origin, string actionName)
    {
        if (string.IsNullOrEmpty(actionName))
            return;

        var item = NotificationAnalyticsLabelFormatter.GetItemName(notificationSource, parentFormName, origin);
        
        if (item.IsNullOrWhiteSpace())
            return;
        
        _analytics.ButtonClicked(item, actionName);
    }
}
