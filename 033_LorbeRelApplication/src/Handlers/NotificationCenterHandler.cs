/*
 * When the notification center reports a resubscription, re-synchronizes the client's
 * subscriptions and completes once that sync finishes.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Interfaces.NotificationCenter;

namespace LorbeRel.Application.Handlers;

public class NotificationCenterHandler : IEventHandler<NotificationCenterResubscribed>
{
    private readonly INotificationCenterClient _ncClient;

    public NotificationCenterHandler(INotificationCenterClient ncClient)
    {
        _ncClient = ncClient;
    }

    public async Task Handle(NotificationCenterResubscribed message, CancellationToken token)
    {
        // The cancellation token is not passed on, so cancelling it does not stop the sync.
        await _ncClient.SyncSubscriptions();
    }
}
