/*
 * Keeps the UI-facing connection state as one ConnectionInformation, exposed through State with
 * property-change notification. Subscribed events update it in two ways. Pause, disconnect-attempt
 * and pause-aborted events set the state directly or through ResolveDisconnected. Auto-connect,
 * VPN-state and auto-connect-suspended events rewrite a shared ConnectionStateParameters snapshot
 * under an async lock and ask the resolver for a new state. Before resolving, ValidateCurrentState
 * resets everything for a user who is not logged in or has no active VPN or Meshnet subscription,
 * and it ignores a VPN disconnect while paused. After construction, every change goes through
 * SetCurrentConnectionState, which publishes ConnectionStateChanged.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.ViewModels.Connection.States;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Application.UIServices.Connection.State;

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

    private ConnectionInformation _state;

    /// <summary>
    /// The private setter raises NotifyOfPropertyChange only when the new value differs from the
    /// current one by ==.
    /// </summary>
    public ConnectionInformation State
    {
        get
        {
            return _state;
        }
        private set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// A plain monitor lock, held only around synchronous code, so that swapping State and editing
    /// State.State in place cannot interleave between handlers.
    /// </summary>
    private readonly object _currentStateSetLock = new();
    /// <summary>
    /// Serialises the handlers that rewrite _lastConnectionParameters; each holds it across the
    /// whole update-then-resolve sequence.
    /// </summary>
    private readonly AsyncLock _lastConnectionParametersAsyncLock = new();
    /// <summary>
    /// Resolver inputs built up across events, so a VPN-state resolve still sees the auto-connect
    /// flags set by the last AutoConnectChanged; ResetState replaces it with a fresh instance.
    /// </summary>
    private ConnectionStateParameters _lastConnectionParameters = new();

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

#pragma warning restore CS8618
        // Starts as Disconnected, paired with the VPN state reported at construction; this
        // assignment publishes no ConnectionStateChanged event.
        State = new ConnectionInformation
        {
            State = ConnectionState.Disconnected,
            VpnConnection = _vpnConnectionStateService.CurrentState
        };

        _logger = logger;
    }

    public Task Handle(PauseConnection message, CancellationToken cancellationToken)
    {
        // Only the State field of the existing ConnectionInformation changes; the resolver is not
        // consulted.
        SetCurrentConnectionState(ConnectionState.Paused);
        return Task.CompletedTask;
    }

    public Task Handle(DisconnectAttempt message, CancellationToken cancellationToken)
    {
        // Passing the current state lets CheckTrustedWifi ignore a disconnect attempt made while
        // paused.
        CheckTrustedWifi(State.State);
        return Task.CompletedTask;
    }

    public Task Handle(PauseAborted message, CancellationToken cancellationToken)
    {
        // No state is passed, so a pause abort always falls through to ResolveDisconnected.
        CheckTrustedWifi();
        return Task.CompletedTask;
    }

    public async Task Handle(AutoConnectChanged message, CancellationToken cancellationToken)
    {
        using var locker = await _lastConnectionParametersAsyncLock.LockAsync();

        // The event carries no VPN state, so validation uses the VPN service's current state.
        if (!ValidateCurrentState(_vpnConnectionStateService.CurrentState))
        {
            return;
        }

        _lastConnectionParameters.IsAutoConnectWorkerActive = message.IsAutoConnectWorkerActive;
        _lastConnectionParameters.IsNetworkAutoConnectable = message.IsNetworkAutoConnectable;
        _lastConnectionParameters.IsWifiTrusted = message.IsWifiTrusted;
        _lastConnectionParameters.IsVpnSubscriptionActive = _currentUser.IsVpnSubscriptionActive();
        // Every resolve path in this class sets IsConnectedToNetwork to null.
        _lastConnectionParameters.IsConnectedToNetwork = null;
        // LastState is captured before resolving, so the resolver receives both the previous UI
        // state and the new VPN state.
        _lastConnectionParameters.LastState = State.State;
        _lastConnectionParameters.NewVpnState = _vpnConnectionStateService.CurrentState;

        SetCurrentConnectionState(_connectionStateResolver.Resolve(_lastConnectionParameters));
    }

    public Task Handle(UserUnauthenthicated message, CancellationToken cancellationToken)
    {
        ResetState();
        return Task.CompletedTask;
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        #pragma warning disable LOG010
        // Logged before the lock is taken, so each notification is recorded even when it waits for
        // the lock or is dropped by validation.
        _logger.LogInformation("Handle VpnConnectionStateChanged({state})", notification.State.State);
        using var locker = await _lastConnectionParametersAsyncLock.LockAsync();

        // Validates against the VPN state the notification carries; the auto-connect flags keep
        // their last values.
        if (!ValidateCurrentState(notification.State))
        {
            return;
        }

        _lastConnectionParameters.IsConnectedToNetwork = null;
        _lastConnectionParameters.IsVpnSubscriptionActive = _currentUser.IsVpnSubscriptionActive();
        _lastConnectionParameters.LastState = State.State;
        _lastConnectionParameters.NewVpnState = notification.State;

        SetCurrentConnectionState(_connectionStateResolver.Resolve(_lastConnectionParameters));
    }

    public async Task Handle(AutoConnectSuspendedStateChanged notification, CancellationToken cancellationToken)
    {
        // Only a suspension triggers a resolve; a false flag leaves the state untouched.
        if (notification.SuspendAutoConnect)
        {
            using var locker = await _lastConnectionParametersAsyncLock.LockAsync();

            // This path skips ValidateCurrentState, marks the worker inactive and forces a
            // Disconnected VPN state with null details, whatever the VPN service reports.
            _lastConnectionParameters.IsAutoConnectWorkerActive = false;
            _lastConnectionParameters.IsConnectedToNetwork = null;
            _lastConnectionParameters.IsVpnSubscriptionActive = _currentUser.IsVpnSubscriptionActive();
            _lastConnectionParameters.LastState = State.State;
            _lastConnectionParameters.NewVpnState = new VpnConnectionState(
                VpnState.Disconnected,
                null,
                null,
                null);

            SetCurrentConnectionState(_connectionStateResolver.Resolve(_lastConnectionParameters));
        }
    }

    /// <summary>
    /// Authorized means logged in and holding either an active VPN or an active Meshnet
    /// subscription.
    /// </summary>
    private bool IsAuthorizedUser() => _currentUser.IsLoggedIn() && IsSubscriptionActive();

    /// <summary>
    /// Replaces the whole ConnectionInformation, which also raises the property notification, and
    /// publishes ConnectionStateChanged only when the value differs.
    /// </summary>
    private void SetCurrentConnectionState(ConnectionInformation value)
    {
        lock (_currentStateSetLock)
        {
            _logger.LogInformation("Try change State from '{oldState}' to '{newState}'", State.State, value.State);
            if (State != value)
            {
                State = value;
                _eventFacade.PublishAndForget(new ConnectionStateChanged());
            }
        }
    }

    /// <summary>
    /// Edits State.State in place; since the State setter is not used, no property notification for
    /// State is raised, only ConnectionStateChanged.
    /// </summary>
    private void SetCurrentConnectionState(ConnectionState value)
    {
        lock (_currentStateSetLock)
        {
            if (State.State != value)
            {
                State.State = value;
                _eventFacade.PublishAndForget(new ConnectionStateChanged());
            }
        }
    }

    /// <summary>
    /// Sets Disconnected first, then discards every accumulated resolver input, auto-connect flags
    /// included.
    /// </summary>
    private void ResetState()
    {
        SetCurrentConnectionState(ConnectionState.Disconnected);
        _lastConnectionParameters = new();
    }

    private bool IsSubscriptionActive()
    {
        return _currentUser.IsVpnSubscriptionActive() || _currentUser.IsMeshnetSubscriptionActive();
    }

    /// <summary>
    /// Returns early only when the given state is Paused; a null or any other state re-resolves the
    /// disconnected state from the last parameters.
    /// </summary>
    private void CheckTrustedWifi(ConnectionState? connectionState = null)
    {
        if (connectionState == ConnectionState.Paused)
        {
            return;
        }

        SetCurrentConnectionState(_connectionStateResolver.ResolveDisconnected(_lastConnectionParameters));
    }

    /// <summary>
    /// True when the UI shows Paused and the VPN reports Disconnecting or Disconnected; for
    /// example, Paused with Disconnecting gives true, and Paused with Connected gives false.
    /// </summary>
    private bool IsPausedToDisconnectStateTransition(VpnConnectionState vpnConnectionState) =>
        State.State == ConnectionState.Paused &&
        vpnConnectionState.State is (VpnState.Disconnecting or VpnState.Disconnected);

    /// <summary>
    /// Either failure stops the caller. An unauthorized user also resets the state, while a
    /// paused-to-disconnect transition keeps the state at Paused.
    /// </summary>
    private bool ValidateCurrentState(VpnConnectionState vpnConnectionState)
    {
        if (!IsAuthorizedUser())
        {
            ResetState();
            return false;
        }

        if (IsPausedToDisconnectStateTransition(vpnConnectionState))
        {
            return false;
        }

        return true;
    }
}
