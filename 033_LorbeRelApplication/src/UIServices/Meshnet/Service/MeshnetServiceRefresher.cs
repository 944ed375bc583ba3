/*
 * Rebuilds the local meshnet setup from the current mesh map. Refresh fetches the map and
 * validates the result. On success it refreshes the private key, sets up the mesh from the map and
 * publishes MeshnetPeersUpdated. Only when that setup returns Success, and file sharing is
 * available, does it start the DalroFen service. Every exception, including those thrown by the
 * validation step, is caught, wrapped and logged, so callers never see a failure from Refresh.
 */
#nullable enable
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Interfaces;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Functional;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.UIServices.Meshnet.Service
{
    /// <summary>
    /// Class that implements Meshnet service refreshing.
    /// </summary>
    public class MeshnetServiceRefresher : IMeshnetServiceRefresher
    {
        private readonly IMeshnetManager _meshnetManager;
        private readonly IDalroFenServiceApp _dalroFenService;
        private readonly IDeveloperAnalytics _developerAnalytics;
        private readonly IMeshnetAvailabilityChecker _availabilityChecker;
        /// <summary>
        /// Supplies the mesh map that the whole refresh is built from.
        /// </summary>
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger _log;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshnetServiceRefresher"/> class.
        /// </summary>
        public MeshnetServiceRefresher(
            IMeshnetManager meshnetManager,
            IMeshnetDeviceRepository meshnetDeviceRepository,
            IDalroFenServiceApp dalroFenService,
            IMeshnetAvailabilityChecker availabilityChecker,
            IEventFacade eventFacade,
            ILogger<MeshnetServiceRefresher> logger,
            IDeveloperAnalytics developerAnalytics)
        {
            _meshnetManager = meshnetManager;
            _dalroFenService = dalroFenService;
            _developerAnalytics = developerAnalytics;
            _availabilityChecker = availabilityChecker;
            _meshnetDeviceRepository = meshnetDeviceRepository;
            _eventFacade = eventFacade;
            _log = logger;
        }

        /// <summary>
        /// Refreshes Meshnet service.
        /// </summary>
        /// <returns>Associated task.</returns>
        public async Task Refresh()
        {
            try
            {
                _log.LogInformation("Refreshing Meshnet");
                Result<LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap> mapInfo
                    = await _meshnetDeviceRepository.GetMeshMap();
                // For a failed result, this throws unless the error code is one reported only to
                // developer analytics. In that case it returns quietly and the Success check below
                // skips the setup.
                mapInfo.ExecuteWithValidate(MeshnetExceptionType.UnknownError, "Failed to refresh Meshnet", _developerAnalytics);

                // The default is a failure status, so a map fetch that failed without throwing
                // also keeps DalroFen from starting.
                LorbeRel.Core.Meshnet.MeshnetReturnStatus meshnetSetupResult = LorbeRel.Core.Meshnet.MeshnetReturnStatus.UnspecifiedFailure;
                if (mapInfo.Success)
                {
                    // The key refresh is awaited before SetupMesh is called with the map value.
                    // ConfigureAwait(false) lets the rest of the method continue without returning
                    // to the captured context.
                    await _meshnetManager.RefreshPrivateKey().ConfigureAwait(false);
                    meshnetSetupResult = await _meshnetManager.SetupMesh(mapInfo.Value);
                    // Peer listeners are notified after SetupMesh returns, whatever status it
                    // gave. Only the DalroFen start below depends on that status.
                    await _eventFacade.PublishAsync(new MeshnetPeersUpdated());
                    _log.LogInformation("Refreshing Meshnet was successful");
                }
                // Both conditions must hold. A setup that returned anything other than Success
                // leaves DalroFen unstarted even when file sharing is available.
                if (_availabilityChecker.IsFileSharingAvailable() &&
                    meshnetSetupResult == LorbeRel.Core.Meshnet.MeshnetReturnStatus.Success)
                {
                    _log.LogInformation($"Checking DalroFen status");
                    await _dalroFenService.Start();
                }
            }
            catch (System.Exception ex)
            {
                // The original exception is kept as the inner exception and its message is
                // appended to the text. Nothing is rethrown.
                var exception = new MeshnetRefreshException(MeshnetExceptionType.UnknownError, $"Failed to refresh Meshnet: {ex.Message}", ex);
                _log.LogErrorReport(exception, "Failed to refresh Meshnet");
            }
        }
    }
}
