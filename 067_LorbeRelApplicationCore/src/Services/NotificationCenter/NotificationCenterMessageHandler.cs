/*
 * Subscribes to the notification center client's message event in its constructor and routes each
 * received payload. For each message it first awaits publication of an analytics delivery event,
 * then asks every registered processor whether it can handle the payload and starts all matching
 * ones together. If none match, it logs an error. Neither the handling task nor the processors'
 * task is awaited, so the client's event returns before processing finishes.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Logging;
using LorbeRel.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.NotificationCenter
{
    public class NotificationCenterMessageHandler
    {
        private readonly INotificationCenterClient _ncClient;
        private readonly IEnumerable<INotificationProcessor> _notificationProcessors;
        private readonly IEventFacade _eventFacade;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        public NotificationCenterMessageHandler(INotificationCenterClient ncClient, 
            IEnumerable<INotificationProcessor> notificationProcessors,
            IEventFacade eventFacade)
        {
            _ncClient = ncClient;
            _notificationProcessors = notificationProcessors;
            _eventFacade = eventFacade;
            // Subscribing here means messages are routed as soon as an instance exists.
            _ncClient.NotificationCenterMessageReceived += OnNotificationCenterMessageReceived;
        }

        private void OnNotificationCenterMessageReceived(object sender, NotificationCenterMessageReceivedArgs e) 
            => HandleNotificationCenterMessage(e).SafeIgnore();

        private async Task HandleNotificationCenterMessage(NotificationCenterMessageReceivedArgs e)
        {
            // Analytics go out before processor selection, so a delivery event is published even
            // for payloads that no processor accepts.
            await SendNotificationsAnalytics(e);

            var payload = e.NotificationCenterPayload;
            // ToArray runs CanProcess once per processor, so the emptiness check and the Select
            // below work on the same set.
            var processors = _notificationProcessors
                .Where(x => x.CanProcess(payload))
                .ToArray();
            if (processors.Length != 0)
            {
                // Matching processors run concurrently; the combined task is started and left
                // running, so this method completes before they finish.
                Task.WhenAll(processors.Select(x => x.Process(payload))).SafeIgnore();
            }
            else
            {
                _log.Error($"Bad notification content received. No notification processor can process it.");
            }
            
        }

        private async Task SendNotificationsAnalytics(NotificationCenterMessageReceivedArgs e)
        {
            var messageId = e.NotificationCenterPayload?.Message?.Data?.Metadata?.MessageId;
            // The key is the user notification title, falling back to the message id when the
            // title is null. LeaveOnlyLetters then strips it down to letters before publishing;
            // the first constructor argument is passed as written.
            var notificationKey = e.NotificationCenterPayload?.Message?.UserNotification?.Title ?? messageId;
            await _eventFacade.Publish(new NotificationCenterNotificationDelivered("478npii220", StringExtensions.LeaveOnlyLetters(notificationKey), NotificationOrigin.NotificationCenter));
        }
    }
}
