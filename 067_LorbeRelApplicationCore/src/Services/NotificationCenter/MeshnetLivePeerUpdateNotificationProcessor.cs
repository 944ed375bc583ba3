/*
 * Refreshes Meshnet when a live peer update names this machine. Process applies its checks in
 * order: Meshnet enabled in the app settings, the local identifier among the affected machines,
 * then an awaited query confirming the Meshnet state is Connected. Only then does it log and await
 * the refresher. The synchronous settings and identifier checks come before the service query, so
 * payloads that fail them return without querying the Meshnet service.
 */
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Logging;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.NotificationCenter
{
    public class MeshnetLivePeerUpdateNotificationProcessor : INotificationProcessor
    {
        private readonly IMeshnetService _meshnetService;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly INotificationCenterHistory _notificationCenterHistory;
        private readonly IPersistentMeshnetKeysProvider _keysProvider;
        private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public MeshnetLivePeerUpdateNotificationProcessor(IMeshnetService meshnetService, 
            IAppSettingsManager appSettingsManager, INotificationCenterHistory notificationCenterHistory, 
            IPersistentMeshnetKeysProvider keysProvider, IMeshnetServiceRefresher meshnetServiceRefresher)
        {
            _meshnetService = meshnetService;
            _appSettingsManager = appSettingsManager;
            _notificationCenterHistory = notificationCenterHistory;
            _keysProvider = keysProvider;
            _meshnetServiceRefresher = meshnetServiceRefresher;
        }

        public async Task Process(NotificationCenterPayload notificationCenterPayload)
        {
            // The payload is read null-safely, so a missing Message or Data leaves data null.
            // IsUserMachineAffected then returns false and the method returns quietly.
            var data = notificationCenterPayload?.Message?.Data;
            if (!_appSettingsManager.Get().IsMeshnetEnabled || !IsUserMachineAffected(data?.Event))
            {
                return;
            }
            
            // Any state other than Connected ends processing without a log entry or refresh.
            var meshnetState = await _meshnetService.GetMeshnetState();
            if (meshnetState != MeshnetState.Connected)
            {
                return;
            }

            // Logged only when a refresh is about to run, so the log line marks refreshes rather
            // than every received update.
            _log.Info("Received Meshnet live peer update message");
            await _meshnetServiceRefresher.Refresh();
        }

        public bool CanProcess(NotificationCenterPayload payload)
        {
            return payload.IsOfType(InAppNotificationEventType.MeshnetLivePeerUpdate);
        }

        private bool IsUserMachineAffected(Event messageEvent)
        {
            // Same check as in the device-deleted processor: a null anywhere in the chain gives
            // false, and otherwise it is a Contains against the local identifier.
            return messageEvent?.Attributes?.AffectedMachines?.Contains(_keysProvider.LocalIdentifier) == true;
        }
    }
}
