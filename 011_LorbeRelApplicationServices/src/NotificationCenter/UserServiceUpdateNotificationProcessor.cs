/*
 * Turns notification-center payloads of the user service update check type into a
 * UserServiceUpdateRequested event; CanProcess selects those payloads, and Process does not
 * recheck the type itself.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

using static LorbeRel.Core.Extensions.NotificationCenterPayloadExtensions;

namespace LorbeRel.Application.Services.NotificationCenter;

public class UserServiceUpdateNotificationProcessor(
    ILogger<UserServiceUpdateNotificationProcessor> logger,
    IEventFacade eventFacade)
    : INotificationProcessor
{
    private readonly ILogger _log = logger;
    private readonly IEventFacade _eventFacade = eventFacade;

    public bool CanProcess(NotificationCenterPayload payload)
    {
        // The type match uses the statically imported payload extension.
        return payload.IsOfType(InAppNotificationEventType.CheckUserServiceUpdate);
    }

    public Task Process(NotificationCenterPayload payload)
    {
        _log.LogInformation("Processing user service update message");

        // The event carries no data from the payload.
        _eventFacade.PublishAndForget(new UserServiceUpdateRequested());

        // Nothing is awaited, so an already completed task is returned.
        return Task.CompletedTask;
    }
}
