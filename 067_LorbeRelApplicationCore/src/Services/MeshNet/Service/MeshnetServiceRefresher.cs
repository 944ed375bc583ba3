/*
 * Reloads the mesh map from the device repository, applies it through the Meshnet manager, and
 * then raises the peers-updated event so listeners see the new state. Any failure is logged and
 * sent to crash reporting and is not passed on to the caller.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.MeshNet.Service
{
    public class MeshnetServiceRefresher : IMeshnetServiceRefresher
    {
        private readonly IMeshnetManager _meshnetManager;
        private readonly IMeshnetServiceEvents _serviceEvents;
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
        private readonly ICrashReporting _crashReporting;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public MeshnetServiceRefresher(
            IMeshnetManager meshnetManager,
            IMeshnetDeviceRepository meshnetDeviceRepository,
            IMeshnetServiceEvents serviceEvents,
            ICrashReporting crashReporting)
        {
            _meshnetManager = meshnetManager;
            _meshnetDeviceRepository = meshnetDeviceRepository;
            _serviceEvents = serviceEvents;
            _crashReporting = crashReporting;
        }

        public async Task Refresh()
        {
            try
            {
                _log.Info("Refreshing Meshnet");
                var meshMap = await _meshnetDeviceRepository.GetMeshMap();
                // Throws a MeshnetException with the map's error code when the fetch failed, so
                // the catch below handles a failed map the same way as any other exception.
                meshMap.ExecuteWithValidate(MeshnetExceptionType.MeshMapRefreshFailed, "Failed to refresh Meshnet");
                if (meshMap.Success)
                {
                    await _meshnetManager.SetupMesh(meshMap.Value);
                    // Raised only after SetupMesh has completed, with this refresher as the
                    // sender.
                    _serviceEvents.UpdatePeers(this, EventArgs.Empty);
                    _log.Info("Refreshing Meshnet was successful");
                }
            }
            catch (Exception ex)
            {
                _log.Error("Failed to refresh Meshnet", ex);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.MeshMapRefreshFailed, $"Failed to refresh Meshnet: {ex}", ex));
            }
        }
    }
}
