/*
 * Reports a clicked notification to the Braze event service, but only when its arguments carry a
 * non-empty CampaignId. If a non-empty ActionId is also present, a click-action event is sent for
 * that campaign and action; otherwise a plain click event is sent. Notifications without a
 * campaign are ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.ToastNotifications.NotificationListeners;

public class ListenNotificationBrazeEvents : ListenNotificationInteractedBase
{
    private readonly IBrazeEventService _brazeEventService;

    public ListenNotificationBrazeEvents(IBrazeEventService brazeEventService)
    {
        _brazeEventService = brazeEventService;
    }

    public override async Task OnInteractionAsync(NotificationActionArgs args)
    {
        if (!args.Arguments.TryGetValue("CampaignId", out var campaignId) || string.IsNullOrEmpty(campaignId))
        {
            return;
        }

        if (args.Arguments.TryGetValue("ActionId", out var actionId) && !string.IsNullOrEmpty(actionId))
        {
            // Both sends pass CancellationToken.None, so they cannot be cancelled from here.
            await _brazeEventService.SendPushClickActionEvent(campaignId, actionId, CancellationToken.None);
        }
        else
        {
            await _brazeEventService.SendPushClickEvent(campaignId, CancellationToken.None);
        }
    }
}
