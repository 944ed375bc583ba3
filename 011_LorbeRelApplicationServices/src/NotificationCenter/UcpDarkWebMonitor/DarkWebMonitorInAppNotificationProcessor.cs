/*
 * Turns a dark web monitor notification-center payload into an in-app notification. CanProcess
 * selects payloads by event type. Process then checks that the feature is enabled and the payload
 * is valid, and asks the builder for a leaked-email notification. It copies the type, expiry and
 * message id from the payload when they are present, attaches fixed analytics events, and hands
 * the result to the in-app notification service. When the feature is off or the payload is
 * invalid, nothing is added.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using InAppNotificationEventType = LorbeRel.Core.Models.NotificationCenter.Contracts.InAppNotificationEventType;

namespace LorbeRel.Application.Services.NotificationCenter.UcpDarkWebMonitor;

internal class DarkWebMonitorInAppNotificationProcessor : INotificationProcessor
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IDarkWebMonitorInAppNotificationBuilder _notificationBuilder;
    private readonly ILogger<DarkWebMonitorInAppNotificationProcessor> _logger;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;

    public DarkWebMonitorInAppNotificationProcessor(
        IInAppNotificationService inAppNotificationService,
        IDarkWebMonitorInAppNotificationBuilder notificationBuilder,
        ILogger<DarkWebMonitorInAppNotificationProcessor> logger,
        IDarkWebMonitorManager darkWebMonitorManager)
    {
        _inAppNotificationService = inAppNotificationService;
        _notificationBuilder = notificationBuilder;
        _logger = logger;
        _darkWebMonitorManager = darkWebMonitorManager;
    }

    public bool CanProcess(NotificationCenterPayload payload) =>
        payload.IsOfType(InAppNotificationEventType.UCPDarkWebMonitor);

    public async Task Process(NotificationCenterPayload payload)
    {
        _logger.LogDebug("Processing payload: [{@payload}]", payload);
        // The enabled check runs first, so a state refresh is attempted even for payloads that
        // then fail validation. Either failure returns silently, with only the debug line above
        // logged.
        if (!await IsDarkWebMonitorEnabled() ||
            payload.IsInvalidUcpDarkWebMonitorPayload())
        {
            return;
        }

        var inAppNotification = await CreateInAppNotification(payload);
        _inAppNotificationService.AddNotification(inAppNotification);
    }

    private async Task<InAppNotificationData> CreateInAppNotification(NotificationCenterPayload payload)
    {
        // The built notification is then amended in place by the Add helpers. Each helper writes a
        // different property, so their relative order does not change the result.
        var inAppNotification = await _notificationBuilder.CreateLeakedEmailNotification(payload);
        AddPayloadDataType(payload, inAppNotification);
        AddExpiry(payload, inAppNotification);
        AddMessageId(payload, inAppNotification);
        AddAnalytics(inAppNotification);

        return inAppNotification;
    }

    private async Task<bool> IsDarkWebMonitorEnabled()
    {
        // The refresh is awaited before CurrentState is read so that the check sees any updated
        // state. A null EffectiveIsEnabled counts as disabled because GetValueOrDefault turns it
        // into false.
        await _darkWebMonitorManager.TryRefreshState();
        return _darkWebMonitorManager.CurrentState.EffectiveIsEnabled.GetValueOrDefault();
    }

    private static void AddPayloadDataType(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
    {
        // Each Add helper null-checks the whole path first. A missing link leaves the builder's
        // value in place rather than overwriting it with null.
        if (payload.Message?.Data?.Event?.Type != null)
        {
            inAppNotification.InAppNotificationType = payload.Message.Data.Event.Type;
        }
    }

    private static void AddMessageId(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
    {
        if (payload.Message?.Data?.Metadata?.MessageId != null)
        {
            inAppNotification.MessageId = payload.Message.Data.Metadata.MessageId;
        }
    }

    private static void AddExpiry(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
    {
        if (payload.Message?.Data?.Event?.Attributes?.Expiry != null)
        {
            // Unlike the other fields, expiry is written onto the nested AppNotification, so the
            // builder must have set that object or this line throws.
            inAppNotification.AppNotification.Expiry = payload.Message.Data.Event.Attributes.Expiry;
        }
    }

    private static void AddAnalytics(InAppNotificationData inAppNotification)
    {
        // Both events are fixed for every notification. The interaction event records the button
        // name and also carries the same name used by the show event.
        inAppNotification.ShowAnalytics = new AnalyticsEvent(UIAnalyticItemType.Notification, "DWM_alert_inapp");
        inAppNotification.InteractionAnalytics = new AnalyticsEvent(UIAnalyticItemType.Button, "DWM_alert_review_and_resolve", "DWM_alert_inapp");
    }
}
