/*
 * Handles UserProductUpdate payloads by logging and publishing a UserProductUpdateRequested event.
 * Unlike the service-update processors, it awaits the publish.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.NotificationCenter;

public class UserProductUpdateNotificationProcessor(
    ILogger<UserProductUpdateNotificationProcessor> logger,
    IEventFacade eventFacade)
    : INotificationProcessor
{
    public bool CanProcess(NotificationCenterPayload payload)
        => payload.IsOfType(InAppNotificationEventType.UserProductUpdate);

    public async Task Process(NotificationCenterPayload payload)
    {
        logger.LogInformation("Processing user product update message");

        // Because this is awaited, Process completes only when Publish's task does, and a failure
        // there surfaces to the caller.
        await eventFacade.Publish(new UserProductUpdateRequested());
    }
}
