/*
 * Turns Meshnet on and off and relays device and peer changes. It wraps calls to the Meshnet
 * manager and device repository so that failures are logged, sent to crash reporting and returned
 * as result values rather than thrown. TurnOnMeshnet runs enable, machine registration, map fetch
 * and mesh setup in that order, and any failure rolls back through DisableMesh. Peer, user, device
 * and turn-off changes are raised through ServiceEvents, and device status changes are also
 * published on the UI thread. Logout clicks, logout notifications and MeshnetCleanupKeysNeeded
 * events all lead to CleanupKeys.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Core.Services.MeshNet.Service;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.Services.MeshNet
{
    public class MeshnetService : IMeshnetService, IHandle<LogoutClickedMessage>, IHandleMessage<LogoutNotification>, IEventHandler<MeshnetCleanupKeysNeeded>
    {
        private readonly IMeshnetManager _meshnetManager;
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly ICrashReporting _crashReporting;
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Event hub raised by this class for peer, current user, routing peer, device status and
        /// turn-off changes.
        /// </summary>
        public IMeshnetServiceEvents ServiceEvents { get; }
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public MeshnetService(IMeshnetManager meshnetManager,
            IMeshnetDeviceRepository meshnetDeviceRepository,
            IMeshnetServiceDevices meshnetServiceDevices,
            ICrashReporting crashReporting,
            IBridaLiaAnalytics bridaLiaAnalytics,
            IMeshnetServiceEvents serviceEvents,
            IEventFacade eventFacade)
        {
            _meshnetManager = meshnetManager;
            _meshnetDeviceRepository = meshnetDeviceRepository;
            _meshnetServiceDevices = meshnetServiceDevices;
            _crashReporting = crashReporting;
            _bridaLiaAnalytics = bridaLiaAnalytics;
            ServiceEvents = serviceEvents;
            _eventFacade = eventFacade;
        }

        public async Task<MeshnetTurnOnResult> TurnOnMeshnet()
        {
            try
            {
                _log.Info("Turning on Meshnet");

                Result enableMeshResult = await _meshnetManager.Enable();
                // Each step's Result is validated with its own message before the next step
                // starts.
                MeshnetValidatedExecution.ExecuteWithValidate(enableMeshResult,
                    MeshnetExceptionType.SetMeshnetStateException, "Failed to Enable Meshnet.");

                Result registerMachineResult = await _meshnetDeviceRepository.RegisterMachine();
                MeshnetValidatedExecution.ExecuteWithValidate(registerMachineResult,
                    MeshnetExceptionType.SetMeshnetStateException, "Failed to register machine.");

                Result<LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap> meshnetMap = await _meshnetDeviceRepository.GetMeshMap();
                MeshnetValidatedExecution.ExecuteWithValidate(meshnetMap,
                    MeshnetExceptionType.SetMeshnetStateException, "Failed to get Meshnet map.");
                
                // The map fetched just above feeds mesh setup, and any status other than Success
                // becomes a MeshnetException.
                MeshnetReturnStatus setupMeshStatusResult = await _meshnetManager.SetupMesh(meshnetMap.Value);

                if (setupMeshStatusResult != MeshnetReturnStatus.Success)
                {
                    throw new MeshnetException(MeshnetExceptionType.SetUpFailedOnEnableMeshnet, "Failed to setup meshnet on enable");
                }

                // Listeners are told to refresh peers and the mesh user only after every step has
                // succeeded.
                ServiceEvents.UpdatePeers(this, EventArgs.Empty);
                ServiceEvents.UpdateCurrentMeshUser(this, EventArgs.Empty);
                _log.Info("Turning on Meshnet was successful");
                return MeshnetTurnOnResult.Success();
            }
            catch (Exception exception)
            {
                // Any exception from any step rolls back through DisableMesh. That method catches
                // its own errors, so this path still reaches the returned error result.
                await DisableMesh();
                _log.Error("Failed to turn on Meshnet.", exception);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.SetMeshnetStateException, $"Failed to turn on Meshnet: {exception}", exception), true);
                // A MeshnetException supplies its ErrorCode; any other exception is reported with
                // code 0.
                int errorCode = exception is MeshnetException meshnetException ? meshnetException.ErrorCode : 0;
                return MeshnetTurnOnResult.Error(exception.Message, errorCode);
            }
        }

        public async Task<MeshnetReturnStatus> DisableMesh()
        {
            try
            {
                // Listeners are told Meshnet is off and the device cache is cleared before the
                // manager call, so they see the off state even if disabling then fails.
                ServiceEvents.TurnOffMeshnet(this, EventArgs.Empty);
                _meshnetDeviceRepository.CleanCache();
                ServiceEvents.UpdatePeers(this, EventArgs.Empty);
                Result disableResult = await _meshnetManager.DisableMesh();

                return MeshnetValidatedExecution.ExecuteWithValidate(disableResult,
                    MeshnetExceptionType.DisableFailedOnDisableMeshnet, "Failed to disable Meshnet.");
            }
            catch (Exception exception)
            {
                _log.Error("Failed to disable Meshnet.", exception);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.DisableFailedOnDisableMeshnet, $"Failed to disable Meshnet: {exception}", exception), true);
                // A failure is reported and returned as DisableFailedOnDisableMeshnet instead of
                // being thrown to the caller.
                return MeshnetReturnStatus.DisableFailedOnDisableMeshnet;
            }
        }

        public async Task<MeshnetUser> CurrentMeshUser()
        {
            try
            {
                return await _meshnetDeviceRepository.GetMeshUser();
            }
            catch (Exception exception)
            {
                _log.Error("Failed to get current Meshnet user.", exception);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.NullRestApiResponse, $"Failed to get current Meshnet user: {exception}", exception), true);
                // Callers get null when the mesh user cannot be loaded.
                return null;
            }
        }
        public async Task<MeshnetState> GetMeshnetState()
        {
            try
            {
                return await _meshnetManager.GetMeshnetState();
            }
            catch (Exception exception)
            {
                _log.Error("Failed to reject Failed to get Meshnet state.", exception);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.FailedToGetMeshnetStateException, $"Failed to reject Failed to get Meshnet state: {exception}", exception), true);
                // When the state cannot be read, it is reported as Off.
                return MeshnetState.Off;
            }
        }

        public async Task CleanupKeys()
        {
            try
            {
                await _meshnetManager.CleanupKeys();
                // GC.Collect only runs after the manager's key cleanup has completed without
                // throwing.
                GC.Collect();
            }
            catch (Exception exception)
            {
                _log.Error("Failed to cleanup keys.", exception);
                // Errors are logged and reported but not rethrown, so the logout and event
                // handlers below always complete.
                _crashReporting.SendException(exception);
            }
        }

        public async void AddRoutingPeer(IPAddress clientIPAddress)
        {
            var peers = await _meshnetServiceDevices.Devices();
            
            try
            {
                // A null device list adds nothing and raises no event.
                if (peers != null)
                {
                    // Single throws when no device or more than one device matches. That exception
                    // is caught below and reported to analytics instead of adding a peer.
                    var peer = peers
                        .Single(meshnetDevice => meshnetDevice.DeviceIp.Equals(clientIPAddress.ToString()));
                    ServiceEvents.AddRoutingPeer(this, peer);
                }
            }
            catch (Exception exception)
            {
                _log.Error("Failed to find IP address to add to peer list", exception);
                _bridaLiaAnalytics.CatchException("Failed to find IP address to add to peer list", "ArgumentNullException");
            }
        }

        public void RemoveRoutingPeer(IPAddress clientIPAddress)
        {
            ServiceEvents.RemoveRoutingPeer(this, clientIPAddress);
        }

        /// <summary>
        /// Devices are matched by MagicDns against the reported hostname. As with AddRoutingPeer,
        /// zero or several matches end in the catch block.
        /// </summary>
        public async void PeerStatusChanged(MeshnetPeerStatusChanged peerStatus)
        {
            var peers = await _meshnetServiceDevices.Devices();

            try
            {
                // With a null or empty list, nothing is raised or published.
                if (peers.IsNullOrEmpty())
                {
                    return;
                }

                MeshnetDevice meshnetDevice = peers.Single(device => device.MagicDns == peerStatus.Hostname);
                // Only VpnState.Connected marks the device online; every other state marks it
                // offline.
                meshnetDevice.IsOnline = peerStatus.State == VpnState.Connected;
                ServiceEvents.ChangeDeviceStatus(this, meshnetDevice);
                // The UI-thread publish is not awaited, so this method does not wait for UI
                // handlers.
                _eventFacade.PublishOnUIThreadAsync(new MeshnetDeviceStatusChanged(meshnetDevice));
            }
            catch (Exception exception)
            {
                _log.Error("Failed to find device to change its status", exception);
                _bridaLiaAnalytics.CatchException("Failed to find device to change its status", "ArgumentNullException");
            }
        }

        /// <summary>
        /// Logout clicks, logout notifications and explicit cleanup requests all run the same key
        /// cleanup.
        /// </summary>
        public async Task HandleAsync(LogoutClickedMessage message, CancellationToken cancellationToken)
        {
            await CleanupKeys();
        }

        public async Task Handle(LogoutNotification message)
        {
            await CleanupKeys();
        }

        public async Task Handle(MeshnetCleanupKeysNeeded needed, CancellationToken cancellationToken)
        {
            await CleanupKeys();
        }
    }
}
