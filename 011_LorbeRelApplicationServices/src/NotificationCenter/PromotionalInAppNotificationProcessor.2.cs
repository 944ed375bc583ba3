using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.NotificationCenter;

/// <summary>
/// Every payload is handed to the in-app presenter unchanged; any filtering by type or expiry
/// happens there.
/// </summary>
public class PromotionalInAppNotificationProcessor : INotificationProcessor
{
    private readonly IInAppNotificationPresenter _inAppNotificationPresenter;
    private readonly IDateTimeProvider _dateTime;
    private readonly ILogger<PromotionalInAppNotificationProcessor> _logger;

    /// <summary>
    /// Covers Banner, FullScreen, Popup, both deep link types and the promotion types.
    /// </summary>
    private readonly InAppNotificationEventType[] _notificationEventTypes =
    {
        InAppNotificationEventType.Banner,
        InAppNotificationEventType.FullScreen,
        InAppNotificationEventType.Popup,
        InAppNotificationEventType.DeepLink,
        InAppNotificationEventType.DeepLinkWithCustomData,
        // The in-app presenter this processor hands to accepts only the types below, none of the ones
        // above, so these are the types by which a promotion reaches the in-app notification list.
        InAppNotificationEventType.PROMO, InAppNotificationEventType.PROMO_MODAL, InAppNotificationEventType.RECOMMENDATION,
        InAppNotificationEventType.ONBOARDING, InAppNotificationEventType.INTENT,
    };

    public PromotionalInAppNotificationProcessor(
        IInAppNotificationPresenter inAppNotificationPresenter,
        IDateTimeProvider dateTime,
        ILogger<PromotionalInAppNotificationProcessor> logger)
    {
        _inAppNotificationPresenter = inAppNotificationPresenter;
        _dateTime = dateTime;
        _logger = logger;
    }

    /// <summary>
    /// Accepts the in-app event types listed above; expiry is checked by the presenter.
    /// </summary>
    public bool CanProcess(NotificationCenterPayload payload) =>
        payload?.Message?.Data?.Event?.Type is { } eventType && _notificationEventTypes.Contains(eventType);

    public async Task Process(NotificationCenterPayload payload)
    {
        await _inAppNotificationPresenter.ProcessNotification(payload);
    }
}
