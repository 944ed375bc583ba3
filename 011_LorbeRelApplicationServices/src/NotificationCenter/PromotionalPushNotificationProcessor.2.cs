/*
 * Filters notification-center payloads for the push presenter and passes accepted ones on
 * unchanged. CanProcess first rejects payloads that lack a UserNotification or whose event type is
 * Banner, FullScreen, DeepLink or DeepLinkWithCustomData. It then accepts a payload only if its
 * expiry is later than the current UTC time, and logs a warning for expired ones.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.NotificationCenter;

public class PromotionalPushNotificationProcessor : INotificationProcessor
{
    private readonly IPushNotificationPresenter _notificationPresenter;
    private readonly IDateTimeProvider _dateTime;
    private readonly ILogger<PromotionalPushNotificationProcessor> _logger;

    public PromotionalPushNotificationProcessor(IPushNotificationPresenter notificationPresenter,
        IDateTimeProvider dateTime,
        ILogger<PromotionalPushNotificationProcessor> logger)
    {
        _notificationPresenter = notificationPresenter;
        _dateTime = dateTime;
        _logger = logger;
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        await _notificationPresenter.ProcessNotification(payload);
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        // A null payload also fails here, through the null UserNotification. Popup and any type
        // not listed go on to the expiry check.
        if (payload?.Message?.UserNotification == null || payload?.Message?.Data?.Event?.Type is
            (InAppNotificationEventType.Banner or InAppNotificationEventType.FullScreen or InAppNotificationEventType.DeepLink or InAppNotificationEventType.DeepLinkWithCustomData))
        {
            return false;
        }

        // A missing expiry becomes DateTime.MinValue, which is never later than UtcNow, so such a
        // payload counts as expired and is logged. For example, an expiry of 10:00 is accepted at
        // 09:59 but rejected at exactly 10:00, because the comparison is strict.
        var expirationDate = payload?.Message?.Data?.Event?.Attributes?.Expiry ?? DateTime.MinValue;

        if (expirationDate > _dateTime.UtcNow)
        {
            return true;
        }

        _logger.LogWarning(
            "Expired message received. [{title}] expired at [{expirationDate}]",
            payload?.Message?.UserNotification?.Title,
            expirationDate);

        return false;
    }
}
