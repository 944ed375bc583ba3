/*
 * Turns the notification lifecycle into analytics events, published fire-and-forget on the event
 * facade. An interaction becomes NotificationCenterNotificationProceeded, a close becomes
 * NotificationCenterNotificationClosed, and a show becomes NotificationCenterNotificationShown.
 * Each is built from the notification's NotificationAnalyticsData and skipped when that data is
 * null. Interaction and show events can also carry an AnalyticsEvent, built from the optional
 * interaction or show analytics, with the contract ItemType mapped to the UI item type.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using UIItemType = LorbeRel.Core.Enums.UIAnalyticItemType;
using ItemType = BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.ItemType;
using NotificationAnalyticsData = LorbeRel.Core.Models.ToastNotifications.Notifications.NotificationAnalyticsData;

namespace LorbeRel.Application.Services.ToastNotifications.NotificationListeners;

public class ListenNotificationSendAnalytics : ListenNotificationInteractedBase
{
    private readonly IEventFacade _eventFacade;

    public ListenNotificationSendAnalytics(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Not async. Publishing is fire-and-forget, so a completed task is returned at once, but an
    /// exception raised while building the event is thrown directly to the caller.
    /// </summary>
    public override Task OnInteractionAsync(NotificationActionArgs args)
    {
        NotificationAnalyticsData? notificationAnalyticsData = args.NotificationAnalyticsData;
        if (notificationAnalyticsData != null)
        {
            // A missing Action becomes an empty string, and a missing Origin falls back to
            // NotificationOrigin.Unknown.
            _eventFacade.PublishAndForget(new NotificationCenterNotificationProceeded(
                notificationAnalyticsData.Label,
                notificationAnalyticsData.Action ?? string.Empty,
                args.NotificationAnalyticsData?.Origin ?? NotificationOrigin.Unknown)
            {
                AnalyticsEvent = CreateAnalyticsEvent(notificationAnalyticsData.InteractionAnalytics)
            });
        }
        return Task.CompletedTask;
    }

    public override void OnNotificationClosed(Notification notification)
    {
        NotificationAnalyticsData? notificationAnalyticsData = notification.NotificationAnalyticsData;
        if (notificationAnalyticsData != null)
        {
            // Close events carry no AnalyticsEvent, only the label and origin.
            _eventFacade.PublishAndForget(new NotificationCenterNotificationClosed(notificationAnalyticsData.Label, notificationAnalyticsData.Origin));
        }
    }

    public override void OnNotificationShowed(Notification notification)
    {
        NotificationAnalyticsData? notificationAnalyticsData = notification.NotificationAnalyticsData;
        if (notificationAnalyticsData != null)
        {
            // The analytics data is already known to be non-null here, so the null-conditional
            // only matters for the ShowAnalytics value itself.
            _eventFacade.PublishAndForget(new NotificationCenterNotificationShown(notificationAnalyticsData.Label, notificationAnalyticsData.Origin)
            {
                AnalyticsEvent = CreateAnalyticsEvent(notification.NotificationAnalyticsData?.ShowAnalytics)
            });
        }
    }

    /// <summary>
    /// A null input gives a null result, so events without interaction or show analytics are
    /// published with no AnalyticsEvent.
    /// </summary>
    private static AnalyticsEvent? CreateAnalyticsEvent(in NotificationAnalyticsEvent? analytics)
    {
        return analytics == null ? null : new AnalyticsEvent(MapItemType(analytics.Value.AnalyticsItemType), analytics.Value.ItemName, analytics.Value.FromReference, analytics.Value.Value);
    }

    /// <summary>
    /// Maps each contract item type to its UI counterpart. For example, PushNotification maps to
    /// Notification and ClickTarget maps to Button. Any value not listed throws
    /// ArgumentOutOfRangeException, which escapes the listener method and stops the sink's loop.
    /// </summary>
    private static UIItemType MapItemType(ItemType itemType)
    {
        return itemType switch
        {
            ItemType.Disconnect => UIItemType.Disconnect,
            ItemType.Connect => UIItemType.Connect,
            ItemType.SettingsDmz => UIItemType.SettingsDmz,
            ItemType.SettingsStealth => UIItemType.SettingsStealth,
            ItemType.SettingsThreatProtectionLite => UIItemType.SettingsThreatProtectionLite,
            ItemType.SettingsNetworkLockdown => UIItemType.SettingsNetworkLockdown,
            ItemType.SettingsKillSwitch => UIItemType.SettingsKillSwitch,
            ItemType.SettingsAutoConnect => UIItemType.SettingsAutoconnect,
            ItemType.SettingsAskToConnectTrustedWiFi => UIItemType.SettingsAskToConnectTrustedWiFi,
            ItemType.SettingsAskToConnectUntrustedWiFi => UIItemType.SettingsAskToConnectUntrustedWiFi,
            ItemType.SettingsAskToConnectCellularData => UIItemType.SettingsAskToConnectCellularData,
            ItemType.PushNotification => UIItemType.Notification,
            ItemType.ClickTarget => UIItemType.Button,
            _ => throw new ArgumentOutOfRangeException(nameof(itemType), itemType, null)
        };
    }
}
