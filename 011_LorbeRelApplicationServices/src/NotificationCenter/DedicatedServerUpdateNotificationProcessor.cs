/*
 * Handles notification-center payloads of the TriggerNcDedicatedServerUpdate type by logging and
 * publishing a UserServiceUpdateRequested event. A dedicated-server update request therefore goes
 * out as the same event as a user service update. CanProcess matches the type, and Process does
 * the publish.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Messages.Settings;

namespace LorbeRel.Application.Services.NotificationCenter
{
    public partial class DedicatedServerUpdateNotificationProcessor : INotificationProcessor
    {
        public DedicatedServerUpdateNotificationProcessor(
            ILogger<DedicatedServerUpdateNotificationProcessor> logger,
            IEventFacade eventFacade)
        {
            _logger = logger;
            _eventFacade = eventFacade;
        }

        public bool CanProcess(NotificationCenterPayload payload) => payload.IsOfType(InAppNotificationEventType.TriggerNcDedicatedServerUpdate);

        public Task Process(NotificationCenterPayload payload)
        {
            _logger.LogInformation($"Processing dedicated server update message");

            // Using dedicated service update event for triggering
            _eventFacade.PublishAndForget(new UserServiceUpdateRequested());
            // Process returns an already completed task, so its caller learns nothing about how
            // the published event was handled.
            return Task.CompletedTask;
        }
    }
}
