/*
 * Turns notification-center payloads of the TriggerNcUserProductUpdate type into a
 * UserProductUpdateRequested event.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Messages.Settings;

namespace LorbeRel.Application.Services.NotificationCenter
{
    public partial class UserProductUpdateNotificationProcessor : INotificationProcessor
    {
        public UserProductUpdateNotificationProcessor(
            ILogger<UserProductUpdateNotificationProcessor> logger,
            IEventFacade eventFacade)
        {
            _logger = logger;
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// CanProcess relies on the IsOfType extension alone; no other field of the payload is
        /// checked.
        /// </summary>
        public bool CanProcess(NotificationCenterPayload payload) => payload.IsOfType(InAppNotificationEventType.TriggerNcUserProductUpdate);

        public async Task Process(NotificationCenterPayload payload)
        {
            _logger.LogInformation($"Processing user product update message");
            // Unlike the dedicated server processor's PublishAndForget, this publish is awaited.
            // Process therefore completes only when that task completes, and it passes on any
            // exception the task throws.
            await _eventFacade.Publish(new UserProductUpdateRequested());
        }
    }
}
