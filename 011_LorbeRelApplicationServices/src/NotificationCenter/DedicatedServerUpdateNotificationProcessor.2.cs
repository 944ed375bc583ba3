/*
 * Handles notification-center payloads of type DedicatedServerUpdate. It logs the payload and
 * fires a UserServiceUpdateRequested event, the same event the user-service update processor
 * sends. The event is published without being awaited, so Process returns an already completed
 * task.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.NotificationCenter;

public class DedicatedServerUpdateNotificationProcessor : INotificationProcessor
{
    private readonly ILogger<DedicatedServerUpdateNotificationProcessor> _logger;
    private readonly IEventFacade _eventFacade;

    public DedicatedServerUpdateNotificationProcessor(
        ILogger<DedicatedServerUpdateNotificationProcessor> logger,
        IEventFacade eventFacade)
    {
        _logger = logger;
        _eventFacade = eventFacade;
    }

    public bool CanProcess(NotificationCenterPayload payload)
        => payload.IsOfType(InAppNotificationEventType.DedicatedServerUpdate);

    public Task Process(NotificationCenterPayload payload)
    {
        _logger.LogInformation("Processing dedicated server update message");
        // PublishAndForget is not awaited and uses CancellationToken.None, so this method never
        // observes the outcome of handling the event.
        _eventFacade.PublishAndForget(new UserServiceUpdateRequested(), CancellationToken.None);
        return Task.CompletedTask;
    }
}
