/*
 * Keeps a two-part side-panel status label (prefix and suffix) in step with VPN state, the pause
 * countdown, network loss, logout and UI language changes. It also owns the connection icon view
 * model and ties that model's lifecycle to its own. Every path except the countdown goes through
 * UpdateLabel, which picks translated text or server names from the inherited VpnState. The
 * VpnState-changed path passes the message's server state; the other paths pass null, so they
 * cannot rewrite a connected server name. The language-change subscription made in the constructor
 * is removed in Dispose.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Messages.Connection;

namespace LorbeRel.Application.ViewModels.SidePanel.Connection
{
    public class ConnectionStatusViewModel : BaseConnectionStateHandler, IDisposable,
        ISubscribedUiEventHandler<ConnectionPausedTimeSpan>,
        ISubscribedUiEventHandler<VpnStateChanged>
    {
        private readonly ITranslationProvider _translationProvider;
        private string _connectionStateLabelPrefix;
        private string _connectionStateLabelSuffix;

        public ConnectionStatusViewModel(ConnectionIconViewModel connectionIcon,
            IEventFacade eventFacade,
            ITranslationProvider translationProvider,
            ICurrentUser currentUser,
            IVpnConnectionStateService connectionStateService)
        : base(eventFacade, currentUser, connectionStateService)
        {
            ConnectionIcon = connectionIcon;
            _translationProvider = translationProvider;

            // ConductWith makes the icon view model activate, deactivate and close together with
            // this view model, which is how the icon's OnActivateAsync gets run.
            ConnectionIcon.ConductWith(this);

            // Paired with the removal in Dispose.
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        public string ConnectionStateLabelPrefix
        {
            get => _connectionStateLabelPrefix;
            set
            {
                if (string.Equals(_connectionStateLabelPrefix, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _connectionStateLabelPrefix = value;
                NotifyOfPropertyChange();
            }
        }

        public string ConnectionStateLabelSuffix
        {
            get => _connectionStateLabelSuffix;
            set
            {
                if (string.Equals(_connectionStateLabelSuffix, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _connectionStateLabelSuffix = value;
                NotifyOfPropertyChange();
            }
        }

        public ConnectionIconViewModel ConnectionIcon { get; }

        protected override Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Sets the disconnected label only when nothing has filled it yet, so a label written
            // by an earlier message is not overwritten.
            if (string.IsNullOrEmpty(ConnectionStateLabelPrefix))
            {
                ConnectionStateLabelPrefix = TranslationKeys.ConnectionStatusDisconnected.GetValue();
                ConnectionStateLabelSuffix = string.Empty;
            }

            return base.OnInitializeAsync(cancellationToken);
        }

        public async Task Handle(ConnectionPausedTimeSpan message, System.Threading.CancellationToken cancellationToken)
        {
            // Countdown ticks are ignored unless the state is Paused, so a late tick cannot
            // replace another state's label.
            if (VpnState == ConnectionState.Paused)
            {
                // Uses total minutes, not the minutes component, so the value can pass 59. For
                // example, 1 h 5 min 7 s gives 65:07, and 90 s gives 01:30.
                var left = $"{Math.Floor(message.TimeLeft.TotalMinutes):00}:{message.TimeLeft.Seconds:00}";
                ConnectionStateLabelPrefix = TranslationKeys.PausedOnTimer.GetValue(left);
                _ = DateTime.Now;
            }

            await Task.CompletedTask;
        }

        public Task Handle(VpnStateChanged message, System.Threading.CancellationToken cancellationToken)
        {
            // Skipped while Offline, which leaves the offline label to the network, logout and
            // language paths.
            if (VpnState == ConnectionState.Offline)
            {
                return Task.CompletedTask;
            }

            UpdateLabel(message.SourceVpnConnectionState);
            return Task.CompletedTask;
        }

        public override Task Handle(LogoutTriggered message, System.Threading.CancellationToken cancellationToken)
        {
            // The inherited ResetOnLogOff runs first, and UpdateLabel then works from the VpnState
            // it leaves.
            ResetOnLogOff();
            UpdateLabel(null);
            return Task.CompletedTask;
        }

        private void UpdateLabel(VpnConnectionState state)
        {
            // Any ConnectionState not listed below throws ArgumentOutOfRangeException, so a new
            // state needs a case here before it can be shown.
            switch (VpnState)
            {
                case ConnectionState.Connected:
                case ConnectionState.AutoConnected:
                case ConnectionState.AutoConnecting:
                    // With a null state, as passed by the logout, network and language paths, the
                    // server name already on the label is kept.
                    if (state?.ActiveServer == null)
                    {
                        break;
                    }

                    ConnectionStateLabelPrefix = state.ActiveServer.ServerConnectRelatedInfo.Name;
                    ConnectionStateLabelSuffix = string.Empty;
                    break;
                case ConnectionState.Disconnected:
                    ConnectionStateLabelPrefix = TranslationKeys.ConnectionStatusDisconnected.GetValue();
                    ConnectionStateLabelSuffix = string.Empty;
                    break;
                case ConnectionState.FindingServer:
                case ConnectionState.FindingServerOnAutoConnect:
                case ConnectionState.CheckingPreferencesOnAutoConnect:
                    ConnectionStateLabelPrefix = TranslationKeys.LookingForServer.GetValue();
                    ConnectionStateLabelSuffix = string.Empty;
                    break;
                case ConnectionState.OnTrustedNetwork:
                    ConnectionStateLabelPrefix = TranslationKeys.TrustedNetwork.GetValue();
                    ConnectionStateLabelSuffix = string.Empty;
                    break;
                case ConnectionState.Offline:
                    ConnectionStateLabelPrefix = TranslationKeys.LorberelOffline.GetValue();
                    ConnectionStateLabelSuffix = string.Empty;
                    break;
                case ConnectionState.Connecting:
                case ConnectionState.MeshnetConnected:
                    if (state?.ActiveServer == null)
                    {
                        break;
                    }

                    // Meshnet connections split the MagicDNS name across prefix and suffix. Other
                    // connections show the server name and leave the current suffix untouched.
                    if (state.ConnectionParameters?.ConnectionType == ConnectionType.Meshnet)
                    {
                        MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexName(state.ActiveServer.ServerConnectRelatedInfo.Name, out var metadata, out var devicename);
                        ConnectionStateLabelPrefix = metadata;
                        ConnectionStateLabelSuffix = devicename;
                    }
                    else
                    {
                        ConnectionStateLabelPrefix = state.ActiveServer.ServerConnectRelatedInfo.Name;
                    }

                    break;
                case ConnectionState.Disconnecting:
                // These states keep the previous text; the countdown handler writes the Paused
                // label.
                case ConnectionState.Paused:
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public override Task Handle(NoNetStateChanged notification, System.Threading.CancellationToken cancellationToken)
        {
            // Runs the inherited network handling, then redraws the label from VpnState with no
            // server details.
            base.Handle(notification, cancellationToken);
            UpdateLabel(null);
            return Task.CompletedTask;
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            // Rebuilds translated text in the new language. Because the state is null, connected
            // labels that show a server name are left as they are.
            UpdateLabel(null);
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
