/*
 * Reacts to notification-center payloads reporting that a Meshnet device was removed from the
 * account. CanProcess picks payloads by event type, and Process checks whether this machine's
 * local identifier is among the affected machines. If it is, Process publishes a
 * MeshnetDisableFromApi event, then logs receipt in every case.
 */
using Microsoft.Extensions.Logging;

using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Application.Services.NotificationCenter;

public class MeshnetDeletedDeviceNotificationProcessor : INotificationProcessor
{
    private readonly IPersistentMeshnetKeysProvider _keysProvider;
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;

    public MeshnetDeletedDeviceNotificationProcessor(
        IPersistentMeshnetKeysProvider keysProvider,
        IEventFacade eventFacade,
        ILogger<MeshnetDeletedDeviceNotificationProcessor> logger)
    {
        _log = logger;
        _keysProvider = keysProvider;
        _eventFacade = eventFacade;
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        return payload.IsOfType(InAppNotificationEventType.MeshnetDeviceRemovedFromAccount);
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        if (IsUserMachineAffected(payload.Message.Data.Event))
        {
            // The publish task is passed to SafeIgnore with the logger instead of being awaited,
            // so Process goes on to log without waiting for publishing to finish.
            _eventFacade.PublishAsync(new MeshnetDisableFromApi()).SafeIgnore(_log);
        }

        _log.LogInformation("Received Meshnet device deleted message");
    }

    private bool IsUserMachineAffected(Event? messageEvent)
    {
        // A missing event or attributes makes the chain null, and comparing with true turns that
        // into false, so nothing is published.
        return messageEvent?.Attributes?.AffectedMachines.Contains(_keysProvider.LocalIdentifier) == true;
    }
}
