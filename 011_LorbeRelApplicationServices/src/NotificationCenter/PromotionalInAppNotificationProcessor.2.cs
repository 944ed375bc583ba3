using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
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
    /// Covers Banner, FullScreen, Popup and both deep link types.
    /// </summary>
    private readonly InAppNotificationEventType[] _notificationEventTypes =
    {
        InAppNotificationEventType.Banner,
        InAppNotificationEventType.FullScreen,
        InAppNotificationEventType.Popup,
        InAppNotificationEventType.DeepLink,
        InAppNotificationEventType.DeepLinkWithCustomData,
    };

    public async Task Process(NotificationCenterPayload payload)
    {
        await _inAppNotificationPresenter.ProcessNotification(payload);
    }
}
