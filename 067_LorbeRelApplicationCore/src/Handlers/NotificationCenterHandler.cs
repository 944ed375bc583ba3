using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Notifications.Popups;

namespace LorbeRel.Application.Core.Handlers;

/// <summary>
/// Handles requests related to NotificationCenter.
/// </summary>
public class NotificationCenterHandler :
    IEventHandler<NotificationCenterResubscribed>
{
    /// <summary>
    /// Client whose subscriptions are synced again on each resubscribe event.
    /// </summary>
    private readonly INotificationCenterClient _ncClient;

    /// <summary>
    /// Creates a new instance of <see cref="NotificationCenterHandler"/>.
    /// </summary>
    /// <param name="ncClient">The NC client.</param>
    public NotificationCenterHandler(INotificationCenterClient ncClient)
    {
        _ncClient = ncClient;
    }

    /// <inheritdoc/>
    public async Task Handle(NotificationCenterResubscribed message, CancellationToken token)
    {
        // Each event triggers a full sync; repeated events cause repeated syncs.
        await _ncClient.SyncSubscriptions();
    }
}
