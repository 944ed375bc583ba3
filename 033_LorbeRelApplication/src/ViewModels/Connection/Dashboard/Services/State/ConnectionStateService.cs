/*
 * Keeps the dashboard's current ConnectionInformation and recomputes it from in-process events:
 * VPN state changes, auto-connect changes and suspension, pauses, disconnect attempts and logout.
 * Most handlers copy inputs into one shared ConnectionStateParameters under an async lock and pass
 * it to IConnectionStateResolver, while pause handling sets the state enum directly. After
 * construction, writes to State go through a SetCurrentConnectionState overload, which holds a
 * lock and publishes ConnectionStateChanged only when the value differs. Users not logged in, or
 * with neither a VPN nor a Meshnet subscription, are reset to Disconnected.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State
{
    public sealed class ConnectionStateService : PropertyChangedBase,
        IConnectionStateService,
        ISubscribedEventHandler<UserUnauthenthicated>,
        ISubscribedEventHandler<PauseConnection>,
        ISubscribedEventHandler<AutoConnectChanged>,
        ISubscribedEventHandler<DisconnectAttempt>,
        ISubscribedEventHandler<PauseAborted>,
        ISubscribedEventHandler<VpnConnectionStateChanged>,
        ISubscribedEventHandler<AutoConnectSuspendedStateChanged>
    {
        private readonly IEventFacade _eventFacade;
        private readonly ICurrentUser _currentUser;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IConnectionStateResolver _connectionStateResolver;
        private readonly ILogger<ConnectionStateService> _logger;

        /// <summary>
        /// Makes compare, assign and publish in both SetCurrentConnectionState overloads one step,
        /// including for handlers that skip the async lock, such as pause handling.
        /// </summary>
        private readonly object _currentStateSetLock = new();

        /// <summary>
        /// Held for the whole update-and-resolve sequence so two handlers cannot interleave field
        /// writes to _lastConnectionParameters; being async, it is awaited without blocking a
        /// thread.
        /// </summary>
        private readonly AsyncLock _lastConnectionParametersAsyncLock = new();
        /// <summary>
        /// Accumulates inputs across events: flags from AutoConnectChanged stay in effect for later
        /// VPN state updates until changed or reset.
        /// </summary>
        private ConnectionStateParameters _lastConnectionParameters = new();

        private ConnectionInformation _state;

        public ConnectionStateService(
            IEventFacade eventFacade,
            ICurrentUser currentUser,
            IVpnConnectionStateService vpnConnectionStateService,
            IConnectionStateResolver connectionStateResolver,
            ILogger<ConnectionStateService> logger)
        {
            _eventFacade = eventFacade;
            _currentUser = currentUser;
            _vpnConnectionStateService = vpnConnectionStateService;
            _connectionStateResolver = connectionStateResolver;

            // Starts as Disconnected with the VPN state the service reports now; this goes through
            // the setter, which does not log, so _logger may still be unassigned here.
            State = new ConnectionInformation
            {
                State = ConnectionState.Disconnected,
                VpnConnection = _vpnConnectionStateService.CurrentState
            };

            _logger = logger;
        }

        public ConnectionInformation State
        {
            get => _state;
            private set
            {
                // Record equality, so assigning an equal but new instance raises no
                // PropertyChanged.
                if (_state == value)
                {
                    return;
                }

                _state = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Changes only the state enum, keeping VpnConnection; it bypasses the async lock and
        /// ValidateCurrentState.
        /// </summary>
        public Task Handle(PauseConnection message, CancellationToken cancellationToken)
        {
            SetCurrentConnectionState(ConnectionState.Paused);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Passes the current state so a paused dashboard stays Paused; otherwise the state is
        /// recomputed from the stored trusted and auto-connectable flags.
        /// </summary>
        public Task Handle(DisconnectAttempt message, CancellationToken cancellationToken)
        {
            CheckTrustedWifi(State.State);

            return Task.CompletedTask;
        }

        /// <summary>
        /// No state is passed, so the recompute runs even while Paused, which takes the dashboard
        /// out of Paused.
        /// </summary>
        public Task Handle(PauseAborted message, CancellationToken cancellationToken)
        {
            CheckTrustedWifi();

            return Task.CompletedTask;
        }

        public async Task Handle(AutoConnectChanged message, CancellationToken cancellationToken)
        {
            using (await _lastConnectionParametersAsyncLock.LockAsync(cancellationToken))
            {
                // An unauthorized user is reset here; a Disconnected or Disconnecting VPN state
                // while Paused leaves parameters and state unchanged.
                if (!ValidateCurrentState(_vpnConnectionStateService.CurrentState))
                {
                    return;
                }

                _lastConnectionParameters.IsAutoConnectWorkerActive = message.IsAutoConnectWorkerActive;
                _lastConnectionParameters.IsNetworkAutoConnectable = message.IsNetworkAutoConnectable;
                _lastConnectionParameters.IsWifiTrusted = message.IsWifiTrusted;
                _lastConnectionParameters.IsVpnSubscriptionActive = _currentUser.IsVpnSubscriptionActive();
                _lastConnectionParameters.IsConnectedToNetwork = null;
                // Recorded before resolving so a Disconnecting update can keep showing the current
                // state.
                _lastConnectionParameters.LastState = State.State;
                _lastConnectionParameters.NewVpnState = _vpnConnectionStateService.CurrentState;

                SetCurrentConnectionState(_connectionStateResolver.Resolve(_lastConnectionParameters));
            }
        }
        
        public Task Handle(UserUnauthenthicated message, CancellationToken cancellationToken)
        {
            ResetState();

            return Task.CompletedTask;
        }

        /// <summary>
        /// The notification's own state is only logged; the decision uses the value the VPN service
        /// reports once the lock is held. Auto-connect flags come from the last AutoConnectChanged.
        /// </summary>
        public async Task Handle(VpnConnectionStateChanged notification,
            CancellationToken cancellationToken)
        {
            _logger.LogInformation("Handle VpnConnectionStateChanged({state})", notification.State.State);
            using (await _lastConnectionParametersAsyncLock.LockAsync(cancellationToken))
            {
                var newVpnState = _vpnConnectionStateService.CurrentState;
                if (!ValidateCurrentState(newVpnState))
                {
                    return;
                }

                _lastConnectionParameters.IsConnectedToNetwork = null;
                _lastConnectionParameters.IsVpnSubscriptionActive = _currentUser.IsVpnSubscriptionActive();
                _lastConnectionParameters.LastState = State.State;
                _lastConnectionParameters.NewVpnState = newVpnState;

                SetCurrentConnectionState(_connectionStateResolver.Resolve(_lastConnectionParameters));
            }
        }

        public async Task Handle(AutoConnectSuspendedStateChanged notification, CancellationToken cancellationToken)
        {
            // Only suspension is handled; lifting it changes nothing here. The state resolves as
            // if the VPN were disconnected with the worker off, giving OnTrustedNetwork or
            // Disconnected, and no authorization check runs.
            if (notification.SuspendAutoConnect)
            {
                using (await _lastConnectionParametersAsyncLock.LockAsync(cancellationToken))
                {
                    _lastConnectionParameters.IsAutoConnectWorkerActive = false;
                    _lastConnectionParameters.IsConnectedToNetwork = null;
                    _lastConnectionParameters.IsVpnSubscriptionActive = _currentUser.IsVpnSubscriptionActive();
                    _lastConnectionParameters.LastState = State.State;
                    _lastConnectionParameters.NewVpnState = new LorbeRel.Core.Models.UiStates.VpnConnectionState(
                        LorbeRel.Core.Models.Vpn.VpnState.Disconnected,
                        null,
                        null,
                        null);

                    SetCurrentConnectionState(_connectionStateResolver.Resolve(_lastConnectionParameters));
                }
            }
        }

        private bool IsAuthorizedUser() =>
            _currentUser.IsLoggedIn() && IsSubscriptionActive();

        private void SetCurrentConnectionState(ConnectionInformation value)
        {
            lock (_currentStateSetLock)
            {
                _logger.LogInformation("Try change State from '{oldState}' to '{newState}'", State.State, value.State);
                // Compares whole records, so a change in VpnConnection alone also publishes
                // ConnectionStateChanged.
                if (State != value)
                {
                    State = value;
                    _eventFacade.PublishAndForget(new ConnectionStateChanged());
                }
            }
        }

        private void SetCurrentConnectionState(ConnectionState value)
        {
            lock (_currentStateSetLock)
            {
                // Only the enum is compared here; an equal enum leaves VpnConnection untouched and
                // publishes nothing.
                if (State.State != value)
                {
                    // Builds a new record through the State setter, so PropertyChanged is raised
                    // as in the other overload.
                    State = State with { State = value };
                    _eventFacade.PublishAndForget(new ConnectionStateChanged());
                }
            }
        }

        private void ResetState()
        {
            SetCurrentConnectionState(ConnectionState.Disconnected);
            // A fresh instance drops auto-connect and trust flags from the previous session; its
            // NewVpnState stays null until a handler sets it, which ResolveDisconnected tolerates.
            _lastConnectionParameters = new ConnectionStateParameters();
        }

        private bool IsSubscriptionActive() =>
            _currentUser.IsVpnSubscriptionActive() || _currentUser.IsMeshnetSubscriptionActive();

        private void CheckTrustedWifi(ConnectionState? connectionState = null)
        {
            // Only an explicitly passed Paused value stops the recompute; calling with no argument
            // always proceeds.
            if (connectionState.HasValue && connectionState is ConnectionState.Paused)
            {
                return;
            }

            SetCurrentConnectionState(_connectionStateResolver.ResolveDisconnected(_lastConnectionParameters));
        }

        /// <summary>
        /// True while Paused when the VPN reports Disconnected or Disconnecting; such updates are
        /// ignored so the dashboard keeps showing Paused.
        /// </summary>
        private bool IsPausedToDisconnectStateTransition(LorbeRel.Core.Models.UiStates.VpnConnectionState vpnConnectionState) =>
            State.State == ConnectionState.Paused &&
            (vpnConnectionState.State == LorbeRel.Core.Models.Vpn.VpnState.Disconnected ||
             vpnConnectionState.State == LorbeRel.Core.Models.Vpn.VpnState.Disconnecting);

        /// <summary>
        /// Returns false to skip the update; the unauthorized branch has already reset state and
        /// parameters, so callers need not.
        /// </summary>
        private bool ValidateCurrentState(LorbeRel.Core.Models.UiStates.VpnConnectionState vpnConnectionState)
        {
            if (!IsAuthorizedUser())
            {
                ResetState();

                return false;
            }

            return !IsPausedToDisconnectStateTransition(vpnConnectionState);
        }
    }
}
