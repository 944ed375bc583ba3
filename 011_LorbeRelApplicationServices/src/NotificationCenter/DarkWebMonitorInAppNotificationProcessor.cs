/*
 * Turns a dark-web-breach payload from the notification center into an in-app notification.
 * Process first asks the shared processing helper whether the feature is switched on and whether
 * the payload's breached email matches a subscription, and it adds nothing if either check fails.
 * Otherwise it builds the notification from the breached email and copies the event type, expiry
 * and message id from the payload where present. It then hands the notification to the in-app
 * notification service and asks the dark web monitor manager to refresh breaches. CanProcess
 * selects payloads by event type alone, so the eligibility checks run inside Process.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Services.NotificationCenter;

internal class DarkWebMonitorInAppNotificationProcessor : INotificationProcessor
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IDarkWebMonitorInAppNotificationBuilder _notificationBuilder;
    private readonly ILogger<DarkWebMonitorInAppNotificationProcessor>
        _logger;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IDarkWebMonitorNotificationProcessingHelper
        _notificationProcessingHelper;

    public DarkWebMonitorInAppNotificationProcessor(
        IInAppNotificationService inAppNotificationService,
        IDarkWebMonitorInAppNotificationBuilder notificationBuilder,
        ILogger<DarkWebMonitorInAppNotificationProcessor>
            logger,
        IDarkWebMonitorManager darkWebMonitorManager,
        IDarkWebMonitorNotificationProcessingHelper notificationProcessingHelper
    )
    {
        _inAppNotificationService = inAppNotificationService;
        _notificationBuilder = notificationBuilder;
        _logger = logger;
        _darkWebMonitorManager = darkWebMonitorManager;
        _notificationProcessingHelper = notificationProcessingHelper;
    }

    public bool CanProcess(
        NotificationCenterPayload payload
    )
    {
        return payload.IsOfType(InAppNotificationEventType.DarkWebMonitorBreachFound);
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        _logger.LogDebug("Processing payload: [{@payload}]", payload);

        // `||` short-circuits, so the subscription lookup in IsEmailValid runs only when the
        // feature is enabled.
        if (
            !await _notificationProcessingHelper.IsDarkWebMonitorEnabled()
            || !await _notificationProcessingHelper.IsEmailValid(payload)
        )
        {
            return;
        }

        // The email is read with null-conditional access. With the helper in this document,
        // IsEmailValid returns true only for a non-empty email, so the value is non-null here in
        // practice.
        var inAppNotification = CreateInAppNotification(
            payload,
            payload.Message?.Data?.Event?.Attributes?.BreachedEmail
        );
        _inAppNotificationService.AddNotification(inAppNotification);

        // The refresh runs only after the notification has been added. If it throws, the
        // notification stays added.
        await RefreshBreaches();
    }

    private InAppNotificationData CreateInAppNotification(
        NotificationCenterPayload payload,
        string? breachedEmail
    )
    {
        // The builder supplies the base notification. Each Add step below overwrites a field only
        // when the payload carries a value, so otherwise the builder's value stays.
        var inAppNotification = _notificationBuilder.CreateLeakedEmailNotification(breachedEmail);
        AddPayloadDataType(payload, inAppNotification);
        AddExpiry(payload, inAppNotification);
        AddMessageId(payload, inAppNotification);
        return inAppNotification;
    }

    private async Task RefreshBreaches()
    {
        await _darkWebMonitorManager.RefreshBreaches();
    }

    private static void AddPayloadDataType(
        NotificationCenterPayload payload,
        InAppNotificationData inAppNotification
    )
    {
        var type = payload?.Message?.Data?.Event?.Type;
        if (type != null)
        {
            // The null check above walks the same chain, so these null-forgiving operators cannot
            // hit a null.
            inAppNotification.InAppNotificationType = payload!.Message!.Data!.Event!.Type;
        }
    }

    private static void AddMessageId(
        NotificationCenterPayload payload,
        InAppNotificationData inAppNotification
    )
    {
        if (payload.Message?.Data?.Metadata?.MessageId != null)
        {
            inAppNotification.MessageId = payload.Message.Data.Metadata.MessageId;
        }
    }

    private static void AddExpiry(
        NotificationCenterPayload payload,
        InAppNotificationData inAppNotification
    )
    {
        var expiry = payload.Message?.Data?.Event?.Attributes?.Expiry;
        if (expiry != null)
        {
            // Only the payload side is null-checked. This line relies on the builder having set
            // AppNotification.
            inAppNotification.AppNotification!.Expiry =
                payload!.Message!.Data!.Event!.Attributes!.Expiry;
        }
    }
}
