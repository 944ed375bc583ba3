/*
 * Turns VPN connection notifications, auto-connect settings, network trust changes, pause requests
 * and logout into one UI-facing ConnectionState and a derived IsBusy flag. Handlers first store
 * the auto-connect flags (trust, auto-connectable, worker active), then map the service's core
 * VpnState through CanTransitionToNextState and SetVpnState, whose result depends on those flags.
 * RefreshVpnState re-runs the mapping after the flags change. After each mapping,
 * UpdateIsBusyState recomputes IsBusy and a VpnStateChanged message is published through the event
 * facade so other listeners follow. SetVpnState ignores updates while Offline unless connectivity
 * has just been restored, and Paused filters out disconnect notifications.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Messages.AutoConnect;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.SidePanel.Connection
{
    /// <summary>
    /// Every handler updates state synchronously and returns a completed task; follow-up publishes
    /// are fire-and-forget.
    /// </summary>
    public abstract class BaseConnectionStateHandler
        : Conductor<Screen>.Collection.OneActive,
            ISubscribedUiEventHandler<LogoutTriggered>,
            ISubscribedUiEventHandler<PauseConnection>,
            ISubscribedUiEventHandler<NetworkTrustStatusChangedMessage>,
            ISubscribedUiEventHandler<DisconnectAttempt>,
            ISubscribedUiEventHandler<AutoConnectChanged>,
            ISubscribedUiEventHandler<PauseAborted>,
            ISubscribedEventHandler<NoNetStateChanged>,
            ISubscribedEventHandler<VpnConnectionStateChanged>,
            ISubscribedEventHandler<AutoConnectSuspendedStateChanged>
    {
        private readonly IEventFacade _eventFacade;
        private readonly ICurrentUser _currentUser;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private ConnectionState _vpnState;
        private bool _isWifiTrusted;
        private bool _isNetworkAutoConnectable;
        private bool _isAutoConnectWorkerActive;
        private bool _autoConnectingTrustActionInProgress;
        private bool _isBusy;

        /// <summary>
        /// Exposes the service's latest core state to derived classes, so they can read the same
        /// source that SetVpnState and RefreshVpnState map from.
        /// </summary>
        protected LorbeRel.Core.Models.UiStates.VpnConnectionState CurrentConnectionState => _vpnConnectionStateService.CurrentState;

        /// <summary>
        /// Each public property below raises change notification only when its value actually
        /// differs, so repeated assignments during mapping do not cause extra UI refreshes.
        /// </summary>
        public ConnectionState VpnState
        {
            get => _vpnState;
            set
            {
                if (_vpnState == value)
                {
                    return;
                }
                _vpnState = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsWifiTrusted
        {
            get => _isWifiTrusted;
            set
            {
                if (_isWifiTrusted == value)
                {
                    return;
                }
                _isWifiTrusted = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsNetworkAutoConnectable
        {
            get => _isNetworkAutoConnectable;
            set
            {
                if (_isNetworkAutoConnectable == value)
                {
                    return;
                }
                _isNetworkAutoConnectable = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsAutoConnectWorkerActive
        {
            get => _isAutoConnectWorkerActive;
            set
            {
                if (_isAutoConnectWorkerActive == value)
                {
                    return;
                }
                _isAutoConnectWorkerActive = value;
                NotifyOfPropertyChange();
            }
        }

        public bool AutoConnectingTrustActionInProgress
        {
            get => _autoConnectingTrustActionInProgress;
            set
            {
                if (_autoConnectingTrustActionInProgress == value)
                {
                    return;
                }
                _autoConnectingTrustActionInProgress = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }
                _isBusy = value;
                NotifyOfPropertyChange();
            }
        }

        protected BaseConnectionStateHandler(
            IEventFacade eventFacade,
            ICurrentUser currentUser,
            IVpnConnectionStateService vpnConnectionStateService)
        {
            _eventFacade = eventFacade;
            _currentUser = currentUser;
            _vpnConnectionStateService = vpnConnectionStateService;
        }

        public Task Handle(PauseConnection message, CancellationToken cancellationToken)
        {
            // Assigns Paused directly rather than through SetVpnState, so it takes effect even
            // when the current state is Offline.
            VpnState = ConnectionState.Paused;
            _ = _eventFacade.PublishOnUIThreadAsync(new ResetServerName());
            return Task.CompletedTask;
        }

        public Task Handle(DisconnectAttempt message, CancellationToken cancellationToken)
        {
            // While Paused, a disconnect attempt leaves the state alone; otherwise the state drops
            // to Disconnected or OnTrustedNetwork right away, without waiting for the service to
            // report the disconnect.
            if (VpnState != ConnectionState.Paused)
            {
                _ = CheckTrustedWifiOnDisconnect();
            }
            return Task.CompletedTask;
        }

        public Task Handle(PauseAborted message, CancellationToken cancellationToken)
        {
            _ = CheckTrustedWifiOnDisconnect();
            return Task.CompletedTask;
        }

        public virtual Task Handle(AutoConnectChanged message, CancellationToken cancellationToken)
        {
            // Only the VPN subscription counts here, whereas CanTransitionToNextState also accepts
            // a meshnet subscription.
            if (!IsLoggedIn() || !_currentUser.IsVpnSubscriptionActive())
            {
                _ = ResetOnLogOff();
                return Task.CompletedTask;
            }

            // Paused with the service already disconnected or disconnecting: the message is
            // dropped entirely and its flag values are not stored.
            if (VpnState == ConnectionState.Paused
                && _vpnConnectionStateService.CurrentState.State is LorbeRel.Core.Models.Vpn.VpnState.Disconnected or LorbeRel.Core.Models.Vpn.VpnState.Disconnecting)
            {
                return Task.CompletedTask;
            }

            // The old trust value is captured before assignment so a change can be detected
            // afterwards.
            var wasTrusted = IsWifiTrusted;
            IsNetworkAutoConnectable = message.IsNetworkAutoConnectable;
            IsWifiTrusted = message.IsWifiTrusted;
            IsAutoConnectWorkerActive = message.IsAutoConnectWorkerActive;

            // Re-derives the displayed state, because the same core state can map differently once
            // the flags change.
            RefreshVpnState();

            // The published message is handled by this class too, clearing
            // AutoConnectingTrustActionInProgress and, when OnTrustedNetwork, recomputing IsBusy.
            if (wasTrusted != IsWifiTrusted)
            {
                _eventFacade.PublishOnUIThreadAsync(new NetworkTrustStatusChangedMessage(false), cancellationToken).SafeIgnore();
            }

            return Task.CompletedTask;
        }

        public Task Handle(NetworkTrustStatusChangedMessage message, CancellationToken cancellationToken)
        {
            // Example: in OnTrustedNetwork, a message with IsStatusCurrentlyChanging true makes
            // IsBusy true, and a later false makes it false; in any other state IsBusy is left
            // alone.
            AutoConnectingTrustActionInProgress = message.IsStatusCurrentlyChanging;
            if (VpnState == ConnectionState.OnTrustedNetwork)
            {
                UpdateIsBusyState();
            }
            return Task.CompletedTask;
        }

        public virtual Task Handle(LogoutTriggered message, CancellationToken cancellationToken)
        {
            _ = ResetOnLogOff();
            return Task.CompletedTask;
        }

        public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
        {
            // Rejected transitions may still have reset the state and forwarded the raw
            // notification inside CanTransitionToNextState.
            if (!CanTransitionToNextState(notification.State))
            {
                return Task.CompletedTask;
            }
            SetVpnState(notification.State);
            return Task.CompletedTask;
        }

        public Task Handle(AutoConnectSuspendedStateChanged notification, CancellationToken cancellationToken)
        {
            // Only a true value acts, and a false value changes nothing. The worker flag is
            // cleared first so the Disconnected mapping cannot choose
            // CheckingPreferencesOnAutoConnect.
            if (notification.SuspendAutoConnect)
            {
                IsAutoConnectWorkerActive = false;
                SetVpnState(new LorbeRel.Core.Models.UiStates.VpnConnectionState(LorbeRel.Core.Models.Vpn.VpnState.Disconnected, null, null, null));
            }

            return Task.CompletedTask;
        }

        public virtual Task Handle(NoNetStateChanged notification, CancellationToken cancellationToken)
        {
            if (!notification.IsConnectedToNetwork)
            {
                // Offline is assigned directly, and SetVpnState then ignores service updates until
                // connectivity returns.
                VpnState = ConnectionState.Offline;
            }
            else
            {
                // Passing true skips SetVpnState's Offline guard; this path does not go through
                // CanTransitionToNextState, so the Paused filter does not apply.
                SetVpnState(_vpnConnectionStateService.CurrentState, isConnectedToNetwork: true);
            }

            return Task.CompletedTask;
        }

        private bool CanTransitionToNextState(LorbeRel.Core.Models.UiStates.VpnConnectionState state)
        {
            // A logged-out user, or one with neither a VPN nor a meshnet subscription, gets a full
            // reset, yet the raw state is still forwarded so other listeners see it.
            if (!IsLoggedIn() || !IsSubscriptionActive())
            {
                _ = ResetOnLogOff();
                _ = _eventFacade.PublishOnUIThreadAsync(new VpnStateChanged(state));
                return false;
            }

            // Only Disconnected and Disconnecting are blocked while Paused; Connecting, Pending or
            // Connected pass through and replace Paused.
            if (VpnState == ConnectionState.Paused && state.State is LorbeRel.Core.Models.Vpn.VpnState.Disconnected or LorbeRel.Core.Models.Vpn.VpnState.Disconnecting)
            {
                return false;
            }
            return true;
        }

        private void SetVpnState(LorbeRel.Core.Models.UiStates.VpnConnectionState state, bool? isConnectedToNetwork = null)
        {
            // Only an explicit true gets past the guard; null (the default) and false both leave
            // Offline in place.
            if (VpnState == ConnectionState.Offline && isConnectedToNetwork is not true)
            {
                return;
            }

            switch (state.State)
            {
                case LorbeRel.Core.Models.Vpn.VpnState.Disconnected:
                    // Example: auto-connectable, worker active, subscription active and untrusted
                    // gives CheckingPreferencesOnAutoConnect (busy); the same case with trust
                    // gives OnTrustedNetwork; without the worker it gives Disconnected.
                    if (IsNetworkAutoConnectable && IsAutoConnectWorkerActive && _currentUser.IsVpnSubscriptionActive())
                    {
                        VpnState = IsWifiTrusted ? ConnectionState.OnTrustedNetwork : ConnectionState.CheckingPreferencesOnAutoConnect;
                    }
                    else if (IsNetworkAutoConnectable && _currentUser.IsVpnSubscriptionActive())
                    {
                        VpnState = IsWifiTrusted ? ConnectionState.OnTrustedNetwork : ConnectionState.Disconnected;
                    }
                    else
                    {
                        VpnState = ConnectionState.Disconnected;
                    }
                    break;
                case LorbeRel.Core.Models.Vpn.VpnState.Disconnecting:
                    // VpnState is kept as it is, but the publish and busy update below still run.
                    break;
                case LorbeRel.Core.Models.Vpn.VpnState.Connecting:
                    VpnState = IsNetworkAutoConnectable ? ConnectionState.AutoConnecting : ConnectionState.Connecting;
                    break;
                case LorbeRel.Core.Models.Vpn.VpnState.Connected:
                    // A meshnet connection wins over the auto-connect flags; without connection
                    // parameters the regular Connected mapping is used.
                    if (state.ConnectionParameters?.ConnectionType == LorbeRel.Core.Models.UiStates.ConnectionType.Meshnet)
                    {
                        VpnState = ConnectionState.MeshnetConnected;
                    }
                    else
                    {
                        VpnState = IsNetworkAutoConnectable ? ConnectionState.AutoConnected : ConnectionState.Connected;
                    }
                    break;
                case LorbeRel.Core.Models.Vpn.VpnState.Pending:
                    VpnState = IsNetworkAutoConnectable ? ConnectionState.FindingServerOnAutoConnect : ConnectionState.FindingServer;
                    break;
                default:
                    // An unknown core state throws out through whichever handler called in.
                    throw new ArgumentOutOfRangeException(nameof(state.State), state.State, null);
            }
            // The message is published after every mapping, even when VpnState did not change.
            _ = _eventFacade.PublishOnUIThreadAsync(new VpnStateChanged(state));
            UpdateIsBusyState();
        }

        private void RefreshVpnState()
        {
            // Maps the service state first, which does nothing while Offline. The switch below
            // then re-applies the flags to the resulting UI state without checking the
            // subscription.
            SetVpnState(_vpnConnectionStateService.CurrentState);

            switch (VpnState)
            {
                case ConnectionState.Disconnected:
                case ConnectionState.OnTrustedNetwork:
                case ConnectionState.CheckingPreferencesOnAutoConnect:
                    // Example: OnTrustedNetwork after trust is revoked, with the network
                    // auto-connectable and the worker active, becomes
                    // CheckingPreferencesOnAutoConnect.
                    if (IsNetworkAutoConnectable && IsAutoConnectWorkerActive)
                    {
                        VpnState = IsWifiTrusted ? ConnectionState.OnTrustedNetwork : ConnectionState.CheckingPreferencesOnAutoConnect;
                    }
                    else if (IsNetworkAutoConnectable)
                    {
                        VpnState = IsWifiTrusted ? ConnectionState.OnTrustedNetwork : ConnectionState.Disconnected;
                    }
                    else
                    {
                        VpnState = ConnectionState.Disconnected;
                    }
                    break;
                case ConnectionState.Connecting:
                case ConnectionState.AutoConnecting:
                    VpnState = IsNetworkAutoConnectable ? ConnectionState.AutoConnecting : ConnectionState.Connecting;
                    break;
                case ConnectionState.Connected:
                case ConnectionState.AutoConnected:
                    VpnState = IsNetworkAutoConnectable ? ConnectionState.AutoConnected : ConnectionState.Connected;
                    break;
                case ConnectionState.FindingServer:
                case ConnectionState.FindingServerOnAutoConnect:
                    VpnState = IsNetworkAutoConnectable ? ConnectionState.FindingServerOnAutoConnect : ConnectionState.FindingServer;
                    break;
                // These states do not depend on the auto-connect flags, so they are kept as they
                // are.
                case ConnectionState.Disconnecting:
                case ConnectionState.Paused:
                case ConnectionState.MeshnetConnected:
                case ConnectionState.Offline:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(VpnState), VpnState, null);
            }

            // This message carries a default value rather than the service's current state, unlike
            // the one from SetVpnState.
            _ = _eventFacade.PublishOnUIThreadAsync(new VpnStateChanged(default));
            UpdateIsBusyState();
        }

        private void UpdateIsBusyState()
        {
            // In-progress states count as busy and settled states do not. OnTrustedNetwork is busy
            // only while a trust action is in progress. A value not listed here throws.
            switch (VpnState)
            {
                case ConnectionState.Disconnected:
                case ConnectionState.Disconnecting:
                case ConnectionState.Connected:
                case ConnectionState.Paused:
                case ConnectionState.MeshnetConnected:
                case ConnectionState.AutoConnected:
                case ConnectionState.Offline:
                    IsBusy = false;
                    break;
                case ConnectionState.Connecting:
                case ConnectionState.FindingServer:
                case ConnectionState.AutoConnecting:
                case ConnectionState.FindingServerOnAutoConnect:
                case ConnectionState.CheckingPreferencesOnAutoConnect:
                    IsBusy = true;
                    break;
                case ConnectionState.OnTrustedNetwork:
                    IsBusy = AutoConnectingTrustActionInProgress;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected Task ResetOnLogOff()
        {
            // Direct assignments bypass the Offline guard, so a logout always ends in
            // Disconnected; no VpnStateChanged is published here.
            VpnState = ConnectionState.Disconnected;
            IsBusy = false;
            IsNetworkAutoConnectable = false;
            IsAutoConnectWorkerActive = false;
            IsWifiTrusted = false;
            return Task.CompletedTask;
        }

        private bool IsLoggedIn()
        {
            return _currentUser.IsLoggedIn();
        }

        private bool IsSubscriptionActive()
        {
            // Either subscription permits state transitions, unlike AutoConnectChanged, which
            // requires the VPN subscription.
            return _currentUser.IsVpnSubscriptionActive() || _currentUser.IsMeshnetSubscriptionActive();
        }

        private Task CheckTrustedWifiOnDisconnect()
        {
            // Trust alone is not enough: the network must also be auto-connectable to show
            // OnTrustedNetwork, and this also moves the state out of Paused or Offline.
            VpnState = IsWifiTrusted && IsNetworkAutoConnectable ? ConnectionState.OnTrustedNetwork : ConnectionState.Disconnected;
            IsBusy = false;
            // Publishes a synthetic Disconnected state with no parameters instead of the service's
            // current state.
            _ = _eventFacade.PublishOnUIThreadAsync(new VpnStateChanged(new LorbeRel.Core.Models.UiStates.VpnConnectionState(LorbeRel.Core.Models.Vpn.VpnState.Disconnected, null, null, null)));
            return Task.CompletedTask;
        }
    }
}
