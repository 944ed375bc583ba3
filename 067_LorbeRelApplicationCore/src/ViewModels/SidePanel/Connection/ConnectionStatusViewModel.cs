/*
 * Keeps the side panel's header label in step with VpnState. It shows the server name when
 * connected, translated texts for most other states, and a minutes:seconds countdown while paused,
 * fed by ConnectionPausedTimeSpan messages. The constructor makes the ConnectionIconViewModel
 * conducted by this screen, so both are activated together. On a language change UpdateLabel runs
 * with a null state: texts for other states are re-translated, while connected states keep their
 * current label.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using ObservableObject = Melranex.UI.Controls.MVVM.ObservableObject;
using ScreenExtensions = Caliburn.Micro.ScreenExtensions;

namespace LorbeRel.Application.Core.ViewModels.SidePanel.Connection
{
    public class ConnectionStatusViewModel :
        BaseConnectionStateHandler,
        Caliburn.Micro.IHandle<ConnectionPausedTimeSpan>,
        Caliburn.Micro.IHandle<VpnStateChangedMessage>
    {
        private readonly ITranslationProvider _translationProvider;
        private string _connectionStateLabelLabel;

        public ConnectionStatusViewModel(
            ConnectionIconViewModel connectionIcon,
            IEventFacade eventFacade,
            ITranslationProvider translationProvider,
            CurrentUser currentUser)
            : base(eventFacade, currentUser)
        {
            ConnectionIcon = connectionIcon;
            _translationProvider = translationProvider;
            // Ties ConnectionIcon's lifecycle to this screen. Activating the header therefore
            // activates the icon and triggers the icon's own state replay.
            ScreenExtensions.ConductWith(ConnectionIcon, this);
            // Passing null means connected states keep the existing server-name label, since there
            // is no state to read a name from.
            _translationProvider.ExecuteOnLanguageChanged(async () => UpdateLabel(null));
        }

        public string ConnectionStateLabel
        {
            get => _connectionStateLabelLabel;
            set => Set(ref _connectionStateLabelLabel, value);
        }

        public ConnectionIconViewModel ConnectionIcon { get; }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Shown until the first state message arrives.
            ConnectionStateLabel = TranslationKeys.connectionpanel_disconnected.GetValue();
            return base.OnInitializeAsync(cancellationToken);
        }

        public async Task HandleAsync(ConnectionPausedTimeSpan message, CancellationToken cancellationToken)
        {
            // Countdown ticks are ignored unless the base state is Paused.
            if (VpnState == ConnectionState.Paused)
            {
                // Minutes come from the floor of TotalMinutes and are not capped at 59. For
                // example, 1h05m07s gives 65 and 07, so the label shows "65:07", and 9 seconds
                // shows "00:09".
                var minuteString = Math.Floor(message.TimeLeft.TotalMinutes).ToString("00");
                var secondString = message.TimeLeft.Seconds.ToString("00");
                var timeLeft = $"{minuteString}:{secondString}";
                ConnectionStateLabel = TranslationKeys.connectionpanel_paused.GetValue(timeLeft);
                var _ = DateTime.Now;
            }

            await Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChangedMessage message, CancellationToken cancellationToken)
        {
            UpdateLabel(message.SourceUiConnectionState);
            return Task.CompletedTask;
        }

        private void UpdateLabel(UiConnectionState state)
        {
            switch (VpnState)
            {
                case ConnectionState.Connecting:
                case ConnectionState.Connected:
                case ConnectionState.AutoConnected:
                case ConnectionState.AutoConnecting:
                    // Connected states without a ServerDescription keep the previous label.
                    if (state?.ServerDescription != null)
                    {
                        ConnectionStateLabel = state.ServerDescription.ServerConnectRelatedInfo.Name;
                    }
                    break;
                case ConnectionState.Disconnected:
                    ConnectionStateLabel = TranslationKeys.connectionpanel_disconnected.GetValue();
                    break;
                case ConnectionState.FindingServer:
                case ConnectionState.FindingServerOnAutoConnect:
                case ConnectionState.CheckingPreferencesOnAutoConnect:
                    ConnectionStateLabel = TranslationKeys.connectionpanel_connecting.GetValue();
                    break;
                case ConnectionState.OnTrustedNetwork:
                    ConnectionStateLabel = TranslationKeys.connectionpanel_currently_pausing.GetValue();
                    break;
                // Disconnecting, Paused and MeshnetConnected leave the label alone. While paused,
                // the label comes from the countdown handler.
                case ConnectionState.Disconnecting:
                    break;
                case ConnectionState.Paused:
                    break;
                case ConnectionState.MeshnetConnected:
                    break;
                default:
                    // Any ConnectionState value not listed above throws, both from the message
                    // handler and from the language callback. New states need a case here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
