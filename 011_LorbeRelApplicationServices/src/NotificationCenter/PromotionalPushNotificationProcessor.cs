/*
 * Passes push-type notification-center payloads to the push notification presenter, with all
 * filtering done in CanProcess. A payload passes only if it has a user notification, one of four
 * event types, and an expiry later than the injected clock's UtcNow.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Application.Services.NotificationCenter
{
    public partial class PromotionalPushNotificationProcessor : INotificationProcessor
    {
        public PromotionalPushNotificationProcessor(IPushNotificationPresenter notificationPresenter, IDateTimeProvider dateTime, ILogger<PromotionalPushNotificationProcessor> logger)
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
            // Null-conditional access makes a null payload, message, data or event fail here,
            // since a null type matches none of the four listed types.
            if (payload?.Message?.UserNotification == null
                || payload?.Message?.Data?.Event?.Type is not (InAppNotificationEventType.Promotional or InAppNotificationEventType.Persistent or InAppNotificationEventType.SelectServer or InAppNotificationEventType.OpenFeature))
            {
                return false;
            }

            // A payload without an expiry gets DateTime.MaxValue and so never counts as expired.
            var expiry = payload?.Message?.Data?.Event?.Attributes?.Expiry ?? System.DateTime.MaxValue;
            // The comparison is strict: an expiry equal to UtcNow is treated as expired and
            // logged.
            if (expiry > _dateTime.UtcNow)
            {
                return true;
            }

            _logger.LogWarning("Expired message received. [{title}] expired at [{expirationDate}]", payload?.Message?.UserNotification?.Title, expiry);
            return false;
        }
    }
}
