/*
 * Handles Meshnet device-deleted payloads by checking whether this machine's identifier appears in
 * the event's affected-machine list. If it does, a MeshnetDisableFromApi message is published on
 * the event facade. The info log is written for every processed payload, affected or not.
 */
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.NotificationCenter
{
    public class MeshnetDeletedDeviceNotificationProcessor : INotificationProcessor
    {
        private readonly IPersistentMeshnetKeysProvider _keysProvider;
        private readonly IEventFacade _eventFacade;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public MeshnetDeletedDeviceNotificationProcessor(IPersistentMeshnetKeysProvider keysProvider, IEventFacade eventFacade)
        {
            _keysProvider = keysProvider;
            _eventFacade = eventFacade;
        }

        public bool CanProcess(NotificationCenterPayload payload)
        {
            return payload.IsOfType(InAppNotificationEventType.MeshnetDeviceDeleted);
        }

        public async Task Process(NotificationCenterPayload payload)
        {
            // Message and Data are dereferenced without null checks, so a payload lacking them
            // throws here before anything is published or logged; only the Event and deeper parts
            // are null-tolerant.
            var affectedMachines = IsUserMachineAffected(payload.Message.Data.Event);
            if (affectedMachines)
            {
                _eventFacade.Publish(new MeshnetDisableFromApi());
            }

            _log.Info($"Received Meshnet device deleted message");
        }

        private bool IsUserMachineAffected(Event messageEvent)
        {
            // Comparing with true turns a null anywhere in the chain into false. The match is a
            // Contains against the keys provider's LocalIdentifier.
            return messageEvent?.Attributes?.AffectedMachines?.Contains(_keysProvider.LocalIdentifier) == true;
        }
    }
}
