/*
 * Coordinates turning Meshnet on and off from user requests, background synchronization and API
 * messages, publishing each state change to the UI. Start and Stop each hold one static semaphore
 * for their whole run, so transitions never overlap across instances, and both republish the real
 * service state in a finally block before releasing it. Synchronize reads availability and saved
 * settings to pick Start or Stop, and skips entirely while a transition is running. The saved
 * IsMeshnetEnabled and IsMeshnetTurnOffByConnection flags decide whether background runs restart
 * Meshnet.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Logging;

namespace LorbeRel.Application.Core.Services.MeshNet
{
    public class MeshnetStateController :
        IMeshnetStateController,
        IHandle<MeshnetConnectAfterEnablingMesh>,
        IEventHandler<MeshnetDisableFromApi>,
        INotificationHandler<MeshnetDisableFromApi>,
        IEventHandler<MeshnetEnableFromApi>,
        INotificationHandler<MeshnetEnableFromApi>
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IMeshnetService _service;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetAvailabilityChecker _availabilityChecker;
        private readonly IReconnectionManager _reconnectionManager;
        private readonly IMeshnetDemandResolver _demandResolver;
        private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
        private readonly IMeshnetErrorInformer _errorInformer;
        private readonly IUiVpnConnection _vpnConnection;
        private readonly Logging.Abstractions.ILog _log;
        /// <summary>
        /// Set by the MeshnetConnectAfterEnablingMesh message and cleared by ConnectToVpnIfNeeded
        /// at the end of Start, so one message triggers at most one reconnect.
        /// </summary>
        private bool _shouldConnectToVpnAfterEnablingMeshnet;
        /// <summary>
        /// Last known "should be shown" value. It stays null until the first Synchronize, which
        /// seeds it without raising a change event.
        /// </summary>
        private bool? _shouldBeShownCache;
        
        /// <summary>
        /// Static, so the one-transition-at-a-time rule covers every instance. Synchronize also
        /// reads its count to detect a transition in progress.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public MeshnetStateController(
            IAppSettingsManager appSettingsManager,
            IMeshnetService service,
            IMeshnetAvailabilityChecker availabilityChecker,
            IEventFacade eventFacade,
            IReconnectionManager reconnectionManager,
            IMeshnetDemandResolver demandResolver,
            IMeshnetServiceRefresher meshnetServiceRefresher,
            IMeshnetErrorInformer errorInformer,
            IUiVpnConnection vpnConnection)
        {
            _service = service;
            _appSettingsManager = appSettingsManager;
            _availabilityChecker = availabilityChecker;
            _eventFacade = eventFacade;
            _reconnectionManager = reconnectionManager;
            _demandResolver = demandResolver;
            _meshnetServiceRefresher = meshnetServiceRefresher;
            _errorInformer = errorInformer;
            _vpnConnection = vpnConnection;
            _log = LogProvider.GetCurrentClassLogger();
        }

        public async Task<MeshnetState> GetMeshnetState()
        {
            return await _service.GetMeshnetState();
        }

        /// <summary>
        /// User-requested starts need all demands accepted, and they save IsMeshnetEnabled only
        /// when the error informer validates the turn-on result. Background starts only refresh an
        /// already running Meshnet, or turn it on silently when allowed.
        /// </summary>
        public async Task Start(bool userRequested = false)
        {
            try
            {
                await _semaphore.WaitAsync();
                if (userRequested)
                {
                    if (!await _demandResolver.UserAcceptedAllDemands())
                    { 
                        // Returning here still runs the finally block, so the current state is
                        // republished, any pending reconnect runs and the semaphore is released.
                        return;
                    }
                    await _eventFacade.PublishOnUIThreadAsync(
                        new MeshnetStateChangedMessage
                        {
                            State = MeshnetState.TurningOn
                        });
                    var result = await _service.TurnOnMeshnet();
                    // The third argument is whether the service's error code equals 101120. The
                    // saved setting changes only when this validation reports success.
                    if (_errorInformer.ValidateIfSuccess(
                            result.TurnOnStatus,
                            MeshnetErrorType.EnableFailed,
                            result.ErrorCode == 101120))
                    {
                        _appSettingsManager.Save((SettingsDto s) =>
                            s.IsMeshnetEnabled = true);
                    }
                }
                else
                {
                    // States other than TurnedOn and TurnedOff fall through with no action, as
                    // does TurnedOff when silent enabling is not allowed.
                    switch (await _service.GetMeshnetState())
                    {
                        case MeshnetState.TurnedOn:
                            await _eventFacade.PublishOnUIThreadAsync(
                                new MeshnetStateChangedMessage
                                {
                                    State = MeshnetState.TurningOn,
                                    IsMeshnetBeingRefreshed = true
                                });
                            // Meshnet is already on, so only a refresh is needed. After clearing
                            // IsMeshnetTurnOffByConnection, later Synchronize runs keep Meshnet on
                            // only if IsMeshnetEnabled is set.
                            await _meshnetServiceRefresher.Refresh();
                            TurnOffConnectionMeshnetFlagSetting();
                            break;
                        // The when-check runs only for TurnedOff. It allows a background start
                        // only while the VPN is disconnected and not snoozing.
                        case MeshnetState.TurnedOff when await AllowedToEnableSilently():
                            await _eventFacade.PublishOnUIThreadAsync(
                                new MeshnetStateChangedMessage
                                {
                                    State = MeshnetState.TurningOn
                                });
                            if((await _service.TurnOnMeshnet()).TurnOnStatus 
                               == MeshnetReturnStatus.Success)
                            {
                                _appSettingsManager.Save((SettingsDto s) =>
                                    s.IsMeshnetEnabled = true);
                                TurnOffConnectionMeshnetFlagSetting();
                                _log.Info("Meshnet turned on by periodic worker in background");
                            }
                            else
                            {
                                _log.Warn("Unable to silently turn on Meshnet feature");
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Failed to start Meshnet", e);
            }
            finally
            {
                try
                {
                    // The state is reread from the service rather than assumed, so the UI ends on
                    // the real state even after an exception or an early return.
                    await _eventFacade.PublishOnUIThreadAsync(
                        new MeshnetStateChangedMessage
                        {
                            State = await GetMeshnetState()
                        });
                    await ConnectToVpnIfNeeded();
                }
                finally
                {
                    _semaphore.Release();
                }
            }
        }
        
        public async Task Stop(bool userRequested = false)
        {
            // This check happens before taking the semaphore, so a background Stop with Meshnet
            // already off returns without publishing anything or waiting.
            var meshnetState = await GetMeshnetState();
            if (meshnetState == MeshnetState.TurnedOff && !userRequested)
            {
                return;
            }
            try
            {
                await _semaphore.WaitAsync();
                await _eventFacade.PublishOnUIThreadAsync(
                    new MeshnetStateChangedMessage
                    {
                        State = MeshnetState.TurningOff
                    });

                var result = await _service.DisableMesh();
                // Only a successful user-requested disable clears IsMeshnetEnabled. Background
                // stops leave it set, so a later Synchronize can start Meshnet again once
                // conditions allow.
                if (userRequested && result == MeshnetReturnStatus.Success)
                {
                    _appSettingsManager.Save((SettingsDto s) =>
                        s.IsMeshnetEnabled = false);
                }
            }
            catch (Exception e)
            {
                _log.Error("Failed to stop Meshnet", e);
            }
            finally
            {
                try
                {
                    await _eventFacade.PublishOnUIThreadAsync(
                        new MeshnetStateChangedMessage
                        {
                            State = await GetMeshnetState()
                        });
                }
                finally
                {
                    _semaphore.Release();
                }
            }
        }

        public async Task Synchronize(bool userCanUseMeshnet = true)
        {
            // Skips instead of queueing while a Start or Stop holds the semaphore, or while the
            // user is still answering demands.
            if (_semaphore.CurrentCount == 0 || _demandResolver.UserIsInProcessAcceptingDemands)
            {
                return;
            }

            var isCurrentlyAvailable = await _availabilityChecker.IsAvailable();
            var isMeshnetEnabled = _appSettingsManager.Get().IsMeshnetEnabled;
            var turnedOffByConnection = _appSettingsManager.Get().IsMeshnetTurnOffByConnection;
            ShouldMeshnetBeShownHandler(await _availabilityChecker.ShouldMeshnetBeShown());
            // Example: if the user is allowed, Meshnet is available, IsMeshnetEnabled is false and
            // IsMeshnetTurnOffByConnection is true, the result is Start. If availability is false,
            // Stop runs instead, and it returns at once when Meshnet is already off.
            if (userCanUseMeshnet && isCurrentlyAvailable && (isMeshnetEnabled || turnedOffByConnection))
            {
                await Start();
            }
            else
            {
                await Stop();
            }
        }
        
        public async Task HandleAsync(
            MeshnetConnectAfterEnablingMesh message,
            CancellationToken cancellationToken)
        {
            _log.Info(
                "Reconnect flag is set. After trying to enable Meshnet, reconnect will start");
            _shouldConnectToVpnAfterEnablingMeshnet = true;
            await Task.CompletedTask;
        }

        public async Task Handle(
            MeshnetDisableFromApi message,
            CancellationToken cancellationToken)
        {
            // Saving this flag before Stop(true) lets Synchronize restart Meshnet later, even
            // though the successful user-style stop clears IsMeshnetEnabled.
            _appSettingsManager.Save((SettingsDto x)
                => x.IsMeshnetTurnOffByConnection = true);
            await Stop(true);
        }

        public async Task Handle(
            MeshnetEnableFromApi message,
            CancellationToken cancellationToken)
        {
            // Runs the background path of Start, not the user-requested one. Demands are not
            // checked, and Meshnet is not turned on while the VPN is connected or snoozing.
            await Start();
        }
        
        private async Task<bool> AllowedToEnableSilently()
        {
            var vpnConnectionResult = await _vpnConnection.State();
            var vpnIsOff = vpnConnectionResult.State ==  VpnState.Disconnected;
            var isSnoozing = _vpnConnection.Snoozing();
            
            return vpnIsOff && !isSnoozing;
        }
        
        private async Task ConnectToVpnIfNeeded()
        {
            if (_shouldConnectToVpnAfterEnablingMeshnet)
            {
                _shouldConnectToVpnAfterEnablingMeshnet = false;
                _log.Info("Trying to reconnect after trying to enable Meshnet");
                await _reconnectionManager.ReconnectToPreviousServer();
            }
        }
        
        private void TurnOffConnectionMeshnetFlagSetting()
        {
            _appSettingsManager.Save((SettingsDto x)
                => x.IsMeshnetTurnOffByConnection = false);
        }

        /// <summary>
        /// The first call only seeds the cache. Later calls publish ShouldMeshnetBeShownChanged
        /// when the value flips, without awaiting the publish; for example, inputs true, true,
        /// false give one event, on the third call.
        /// </summary>
        private void ShouldMeshnetBeShownHandler(bool shouldBeShown)
        {
            if (!_shouldBeShownCache.HasValue)
            {
                _shouldBeShownCache = shouldBeShown;
            }

            if (_shouldBeShownCache != shouldBeShown)
            {
                _eventFacade.PublishOnUIThreadAsync(new ShouldMeshnetBeShownChanged());
                _shouldBeShownCache = shouldBeShown;
            }
        }
    }
}
