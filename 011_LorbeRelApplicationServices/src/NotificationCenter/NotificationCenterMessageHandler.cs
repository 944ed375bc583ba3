/*
 * Routes messages pushed by the notification center client to the registered notification
 * processors. After startup it subscribes to the client's message event and opens the connection.
 * On a user change it revokes the token and reconnects only a signed-in user. Each incoming
 * payload is offered to every processor. The ones that accept it run together without being
 * awaited; if any exclusive processor accepts, only the exclusive ones run.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.Services.NotificationCenter;
public class NotificationCenterMessageHandler(
    INotificationCenterClient ncClient,
    IEnumerable<INotificationProcessor> notificationProcessors,
    ILogger<NotificationCenterMessageHandler> logger) : IAfterStartup, LorbeRel.Core.Interfaces.Startup.IOnUserChange
{
    private readonly INotificationCenterClient _ncClient = ncClient;
    private readonly IEnumerable<INotificationProcessor> _notificationProcessors = notificationProcessors;
    private readonly ILogger<NotificationCenterMessageHandler> _logger = logger;

    /// <summary>
    /// Subscribes once after startup; there is no matching unsubscribe here. Then starts the
    /// notification center's connection without waiting for it: the signed-in user's is made now;
    /// a later sign-in, user change or logout reconnects at OnUserChanged.
    /// </summary>
    public Task OnAfterStartup()
    {
        _ncClient.NotificationCenterMessageReceived += OnNotificationCenterMessageReceived;
        _ncClient.ConnectMqtt().SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The previous user's credentials and connection are dropped; a signed-in user is connected.
    /// </summary>
    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        await _ncClient.TryRevokeToken();
        if (user.IsLoggedIn())
        {
            await _ncClient.ConnectMqtt();
        }
    }

    /// <summary>
    /// The event handler is synchronous, so handling is started and not awaited; the task is passed
    /// to SafeIgnore with the logger.
    /// </summary>
    private void OnNotificationCenterMessageReceived(object? sender, NotificationCenterMessageReceivedArgs e)
    {
        HandleNotificationCenterMessage(e).SafeIgnore(_logger);
    }

    private async Task HandleNotificationCenterMessage(NotificationCenterMessageReceivedArgs e)
    {
        var payload = e.NotificationCenterPayload;
        var availableNotificationProcessors = _notificationProcessors
            .Where(x => x.CanProcess(payload))
            .ToArray();

        // An exclusive processor overrides the others. If A (non-exclusive) and B (exclusive) both
        // accept, only B runs. If two exclusive processors accept, both run.
        if (availableNotificationProcessors.Any(x => x.IsExclusive == true))
        {
            availableNotificationProcessors = availableNotificationProcessors
                .Where(x => x.IsExclusive)
                .ToArray();
        }

        if (availableNotificationProcessors.Length > 0)
        {
            // Every chosen processor gets the same payload and they run concurrently; the combined
            // task is not awaited.
            Task.WhenAll(availableNotificationProcessors.Select(
                    x => x.Process(payload)))
                .SafeIgnore(_logger);
        }
        else
        {
            // With no accepting processor the message is only logged and then dropped.
            _logger.LogError("Bad notification content received. No notification processor can process it.");
        }
    }
}
