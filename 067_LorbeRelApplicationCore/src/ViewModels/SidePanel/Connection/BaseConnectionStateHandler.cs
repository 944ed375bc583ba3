/*
 * Keeps a UI-level connection state in sync with VPN engine notifications, the network's
 * auto-connect and trust flags, and the user's login and subscription status.
 * UiConnectionStateChanged is mapped through SetVpnState, which picks a manual or auto-connect
 * variant from IsNetworkAutoConnectable and IsWifiTrusted. AutoConnectChangedMessage updates those
 * two flags and re-maps the current UI state through RefreshVpnState. Pause, disconnect-attempt
 * and abort-pause messages set the state directly, and logout or a missing subscription resets it
 * to Disconnected. IsBusy is recomputed from VpnState by UpdateIsBusyState, with the
 * trust-in-progress flag deciding only for OnTrustedNetwork.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using LorbeRel.Application.Core.Messages.AutoConnect;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Users;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.SidePanel.Connection
{
    public abstract class BaseConnectionStateHandler : Screen,
        IHandle<PauseConnectionMessage>,
        IHandle<AutoConnectChangedMessage>,
        IHandle<NetworkTrustStatusChangedMessage>,
        IHandle<UiConnectionStateChanged>,
        IHandle<DisconnectAttemptMessage>,
        IHandle<LogoutClickedMessage>,
        IHandle<AbortPauseMessage>
    {
        private readonly IEventFacade _eventFacade;
        private readonly CurrentUser _currentUser;
        /// <summary>
        /// UI state. Once it is Paused, Disconnected and Disconnecting notifications are ignored
        /// and disconnect attempts leave it unchanged.
        /// </summary>
        private ConnectionState _vpnState;
        private bool _isNetworkAutoConnectable;
        private bool _isWifiTrusted;
        /// <summary>
        /// Set from NetworkTrustStatusChangedMessage and read only when VpnState is
        /// OnTrustedNetwork.
        /// </summary>
        private bool _autoConnectingTrustActionInProgress;
        private bool _isBusy;

        [UsedImplicitly]
        public ConnectionState VpnState
        {
            get => _vpnState;
            set => Set(ref _vpnState, value);
        }

        [UsedImplicitly]
        public bool IsWifiTrusted
        {
            get => _isWifiTrusted;
            set => Set(ref _isWifiTrusted, value);
        }

        [UsedImplicitly]
        public bool IsNetworkAutoConnectable
        {
            get => _isNetworkAutoConnectable;
            set => Set(ref _isNetworkAutoConnectable, value);
        }

        [UsedImplicitly]
        public bool AutoConnectingTrustActionInProgress
        {
            get => _autoConnectingTrustActionInProgress;
            set => Set(ref _autoConnectingTrustActionInProgress, value);
        }

        [UsedImplicitly]
        public bool IsBusy
        {
            get => _isBusy;
            set => Set(ref _isBusy, value);
        }

        protected BaseConnectionStateHandler(IEventFacade eventFacade, CurrentUser currentUser)
        {
            _eventFacade = eventFacade;
            _currentUser = currentUser;
        }

        public Task HandleAsync(PauseConnectionMessage message, CancellationToken cancellationToken)
        {
            // Sets Paused directly without recomputing IsBusy.
            VpnState = ConnectionState.Paused;
            _eventFacade.PublishOnUIThreadAsync(new ResetServerNameMessage());

            return Task.CompletedTask;
        }

        public Task HandleAsync(DisconnectAttemptMessage message, CancellationToken cancellationToken)
        {
            // A disconnect attempt during a pause keeps the Paused state; otherwise the state
            // falls to OnTrustedNetwork or Disconnected.
            if (VpnState != ConnectionState.Paused)
            {
                CheckTrustedWifiOnDisconnect();
            }

            return Task.CompletedTask;
        }

        public Task HandleAsync(AbortPauseMessage message, CancellationToken cancellationToken)
        {
            // Unlike a disconnect attempt, aborting the pause always leaves Paused.
            CheckTrustedWifiOnDisconnect();

            return Task.CompletedTask;
        }

        public Task HandleAsync(AutoConnectChangedMessage message, CancellationToken cancellationToken)
        {
            // Without a logged-in user holding an active subscription, the flags are not stored
            // and the state resets.
            if (!IsLoggedIn() || !IsSubscriptionActive())
            {
                ResetOnLogOff();
                return Task.CompletedTask;
            }

            // Captured before the overwrite so the comparison below can detect a flip of the trust
            // flag.
            var previousTrustedValue = IsWifiTrusted;

            IsNetworkAutoConnectable = message.IsNetworkAutoConnectable;
            IsWifiTrusted = message.IsWifiTrusted;

            // Re-maps the existing state with the new flags. For example, AutoConnected becomes
            // Connected when auto-connect turns off.
            RefreshVpnState();

            if (previousTrustedValue != IsWifiTrusted)
            {
                // Publishing false clears AutoConnectingTrustActionInProgress in the handler
                // below. This ends the busy state that the trust and untrust actions set with
                // true.
                _eventFacade.PublishOnUIThreadAsync(new NetworkTrustStatusChangedMessage(false));
            }

            return Task.CompletedTask;
        }

        public Task HandleAsync(NetworkTrustStatusChangedMessage message, CancellationToken cancellationToken)
        {
            AutoConnectingTrustActionInProgress = message.IsStatusCurrentlyChanging;
            // Busy is recomputed here because the in-progress flag can change IsBusy for
            // OnTrustedNetwork.
            UpdateIsBusyState();
            return Task.CompletedTask;
        }

        public Task HandleAsync(LogoutClickedMessage message, CancellationToken cancellationToken)
        {
            ResetOnLogOff();
            return Task.CompletedTask;
        }

        public async Task HandleAsync(UiConnectionStateChanged notification, CancellationToken cancellationToken)
        {
            if (!CanTransitionToNextState(notification.State))
            {
                await Task.CompletedTask;
                return;
            }

            SetVpnState(notification.State);
            await Task.CompletedTask;
        }

        private bool CanTransitionToNextState(UiConnectionState state)
        {
            // Without login or subscription the state resets. The raw engine state is still
            // forwarded, and the mapping is skipped.
            if (!IsLoggedIn() || !IsSubscriptionActive())
            {
                ResetOnLogOff();
                _eventFacade.PublishOnUIThreadAsync(new VpnStateChangedMessage(state));

                return false;
            }

            // A pause survives engine disconnect notifications. Connecting, FindingServer and
            // Connected still pass and so end the Paused state.
            if (VpnState == ConnectionState.Paused)
            {
                if (state.State == LorbeRel.Core.Models.Vpn.VpnState.Disconnected ||
                    state.State == LorbeRel.Core.Models.Vpn.VpnState.Disconnecting)
                {
                    return false;
                }
            }

            return true;
        }

        private void SetVpnState(UiConnectionState state)
        {
            switch (state.State)
            {
                // For example, Disconnected on an auto-connectable, untrusted network maps to
                // CheckingPreferencesOnAutoConnect, which counts as busy. On a trusted network it
                // maps to OnTrustedNetwork.
                case LorbeRel.Core.Models.Vpn.VpnState.Disconnected:
                    if (IsNetworkAutoConnectable)
                    {
                        VpnState = IsWifiTrusted
                            ? ConnectionState.OnTrustedNetwork
                            : ConnectionState.CheckingPreferencesOnAutoConnect;
                    }
                    else
                    {
                        VpnState = ConnectionState.Disconnected;
                    }

                    break;
                case LorbeRel.Core.Models.Vpn.VpnState.Disconnecting:
                    // Disconnecting keeps the current UI state, but the message and busy
                    // recomputation below still run.
                    break;
                case LorbeRel.Core.Models.Vpn.VpnState.Connecting:
                    VpnState = IsNetworkAutoConnectable
                        ? ConnectionState.AutoConnecting
                        : ConnectionState.Connecting;

                    break;
                case LorbeRel.Core.Models.Vpn.VpnState.Connected:
                    // A Meshnet connection takes precedence over the auto-connect flag.
                    if (state.ConnectionParameters?.ConnectionType == ConnectionType.Meshnet)
                    {
                        VpnState = ConnectionState.MeshnetConnected;
                        break;
                    }

                    VpnState = IsNetworkAutoConnectable
                        ? ConnectionState.AutoConnected
                        : ConnectionState.Connected;

                    break;
                case LorbeRel.Core.Models.Vpn.VpnState.FindingServer:
                    VpnState = IsNetworkAutoConnectable
                        ? ConnectionState.FindingServerOnAutoConnect
                        : ConnectionState.FindingServer;

                    break;
                default:
                    // Any engine state without a case here throws, so new VpnState values need a
                    // mapping.
                    throw new ArgumentOutOfRangeException(nameof(state.State), state.State, null);
            }

            _eventFacade.PublishOnUIThreadAsync(new VpnStateChangedMessage(state));
            UpdateIsBusyState();
        }

        private void RefreshVpnState()
        {
            // Works on the mapped UI state, swapping each manual or auto-connect pair to the
            // variant that matches the current flags.
            switch (VpnState)
            {
                case ConnectionState.Disconnected:
                case ConnectionState.OnTrustedNetwork:
                case ConnectionState.CheckingPreferencesOnAutoConnect:
                    if (IsNetworkAutoConnectable)
                    {
                        VpnState = IsWifiTrusted
                            ? ConnectionState.OnTrustedNetwork
                            : ConnectionState.CheckingPreferencesOnAutoConnect;
                    }
                    else
                    {
                        VpnState = ConnectionState.Disconnected;
                    }

                    break;
                case ConnectionState.Connecting:
                case ConnectionState.AutoConnecting:
                    VpnState = IsNetworkAutoConnectable
                        ? ConnectionState.AutoConnecting
                        : ConnectionState.Connecting;

                    break;
                case ConnectionState.Connected:
                case ConnectionState.AutoConnected:
                    VpnState = IsNetworkAutoConnectable ? ConnectionState.AutoConnected : ConnectionState.Connected;
                    break;
                case ConnectionState.FindingServer:
                case ConnectionState.FindingServerOnAutoConnect:
                    VpnState = IsNetworkAutoConnectable
                        ? ConnectionState.FindingServerOnAutoConnect
                        : ConnectionState.FindingServer;
                    break;
                // These states have no auto-connect counterpart and are left as they are.
                case ConnectionState.Disconnecting:
                case ConnectionState.Paused:
                case ConnectionState.MeshnetConnected:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(VpnState), VpnState, null);
            }

            // Unlike SetVpnState, this publishes the message without an engine state.
            _eventFacade.PublishOnUIThreadAsync(new VpnStateChangedMessage());
            UpdateIsBusyState();
        }

        private void UpdateIsBusyState()
        {
            // Steady states are idle and transitional states are busy. OnTrustedNetwork is busy
            // only while a trust change is in progress.
            switch (VpnState)
            {
                case ConnectionState.Disconnected:
                case ConnectionState.Disconnecting:
                case ConnectionState.Connected:
                case ConnectionState.Paused:
                case ConnectionState.MeshnetConnected:
                case ConnectionState.AutoConnected:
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
                    // Any UI state without a case here throws, so new ConnectionState values must
                    // be added.
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        private Task ResetOnLogOff()
        {
            VpnState = ConnectionState.Disconnected;
            IsBusy = false;
            return Task.CompletedTask;
        }

        private bool IsLoggedIn()
        {
            return _currentUser.User().IsLoggedIn();
        }

        private bool IsSubscriptionActive()
        {
            return _currentUser.User().IsVpnSubscriptionActive();
        }

        private Task CheckTrustedWifiOnDisconnect()
        {
            // For example, a trusted but not auto-connectable network gives Disconnected. Only a
            // network that is both trusted and auto-connectable gives OnTrustedNetwork.
            VpnState = IsWifiTrusted && IsNetworkAutoConnectable ? ConnectionState.OnTrustedNetwork : ConnectionState.Disconnected;
            IsBusy = false;
            return Task.CompletedTask;
        }
    }
}
