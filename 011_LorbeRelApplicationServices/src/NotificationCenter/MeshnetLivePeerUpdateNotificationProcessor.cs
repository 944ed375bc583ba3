/*
 * Refreshes the Meshnet service when a live peer update notification names this device. Process
 * returns early unless the Meshnet app setting is on, the event's affected machines include the
 * keys provider's local identifier, and the service reports Meshnet as Enabled. The checks
 * short-circuit in that order, so the service state is queried only after both local checks pass.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Application.Services.NotificationCenter
{
    public class MeshnetLivePeerUpdateNotificationProcessor : INotificationProcessor
    {
        private readonly IMeshnetService _meshnetService;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IPersistentMeshnetKeysProvider _keysProvider;
        private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
        private readonly ILogger _log;

        public MeshnetLivePeerUpdateNotificationProcessor(
            IMeshnetService meshnetService,
            IAppSettingsManager appSettingsManager,
            IPersistentMeshnetKeysProvider keysProvider,
            IMeshnetServiceRefresher meshnetServiceRefresher,
            ILogger<MeshnetLivePeerUpdateNotificationProcessor> logger)
        {
            _log = logger;
            _meshnetService = meshnetService;
            _appSettingsManager = appSettingsManager;
            _keysProvider = keysProvider;
            _meshnetServiceRefresher = meshnetServiceRefresher;
        }

        public async Task Process(NotificationCenterPayload notificationCenterPayload)
        {
            var data = notificationCenterPayload?.Message?.Data;
            // A null payload or missing data leaves the event null, which counts as not affected,
            // so nothing is refreshed.
            if ((!_appSettingsManager.Get().IsMeshnetEnabled)
                || !IsUserMachineAffected(data?.Event)
                || await _meshnetService.GetMeshnetState() != MeshnetState.Enabled)
            {
                return;
            }

            _log.LogInformation("Received Meshnet live peer update message");

            await _meshnetServiceRefresher.Refresh();
        }

        public bool CanProcess(NotificationCenterPayload payload)
        {
            return payload.IsOfType(InAppNotificationEventType.MeshnetLivePeerUpdate);
        }

        private bool IsUserMachineAffected(Event messageEvent)
        {
            // Any null along the chain makes the left side null, and null == true is false, so
            // only a list that actually contains the local identifier counts.
            return messageEvent?.Attributes?.AffectedMachines?.Contains(_keysProvider.LocalIdentifier) == true;
        }
    }
}
