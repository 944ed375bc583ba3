/*
 * Handles UserServiceUpdate payloads by logging and firing a UserServiceUpdateRequested event. The
 * event is not awaited, so Process returns an already completed task at once.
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

public class UserServiceUpdateNotificationProcessor : INotificationProcessor
{
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;

    public UserServiceUpdateNotificationProcessor(ILogger<UserServiceUpdateNotificationProcessor> logger,
        IEventFacade eventFacade)
    {
        _log = logger;
        _eventFacade = eventFacade;
    }

    public bool CanProcess(NotificationCenterPayload payload)
        => payload.IsOfType(InAppNotificationEventType.UserServiceUpdate);

    public Task Process(NotificationCenterPayload payload)
    {
        _log.LogInformation("Processing user service update message");
        // Uses CancellationToken.None and ignores the outcome. A failure while handling the event
        // is not seen by Process's caller.
        _eventFacade.PublishAndForget(new UserServiceUpdateRequested(), CancellationToken.None);

        return Task.CompletedTask;
    }
}
