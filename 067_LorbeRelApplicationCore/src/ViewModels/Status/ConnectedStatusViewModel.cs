/*
 * Drives the status panel while the VPN is connected. It shows the server in use, offers
 * disconnect and a timed pause, and records the user's choice in PausePressed and
 * DisconnectPressed. The constructor subscribes the instance to the event facade and Dispose
 * unsubscribes it, so every instance must be disposed. Pause opens a PauseConnectionPopupViewModel
 * as the active item, and the pause and disconnect message handlers close that item before acting
 * on the connection. Analytics events go to the event facade and UI notifications go to the
 * messaging bus.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.UiDisconnectIntentNotification;

namespace LorbeRel.Application.Core.ViewModels.Status
{
    public class ConnectedStatusViewModel : BaseConnectedStatusViewModel, IDisposable
    {
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;
        private readonly ServerDescription _serverDescription;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAutoConnectResolver _autoConnectResolver;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly ITrustedWifiManager _trustedWifiManager;

        public ConnectedStatusViewModel(
            IUiVpnConnection uiVpnConnection,
            ServerDescription serverDescription,
            IspTooltipInformation tooltipInformation,
            IMessagingBus messagingBus,
            IEventFacade eventFacade,
            IAutoConnectResolver autoConnectResolver,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            ITrustedWifiManager trustedWifiManager,
            IFeatureConfigFacade featureConfigFacade,
            bool autoConnectEnabled = false)

            : base(tooltipInformation, featureConfigFacade, eventFacade)
        {
            _uiVpnConnection = uiVpnConnection;
            _serverDescription = serverDescription;
            _messagingBus = messagingBus;
            _eventFacade = eventFacade;
            _eventFacade?.Subscribe(this);
            _autoConnectResolver = autoConnectResolver;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _trustedWifiManager = trustedWifiManager;
            // Defaults to the Protected status; only a caller passing true for autoConnectEnabled
            // gets AutoConnect.
            StatusType = autoConnectEnabled ? StatusType.AutoConnect : StatusType.Protected;
        }

        public bool PausePressed { get; private set; }

        public int DisconnectButtonWidth { get; set; }

        public string DisconnectButtonName { get; set; }

        public string DisconnectButtonAutomationId { get; set; }

        public override string Information
        {
            get
            {
                // Three cases: with no description the text is the checking-preferences text; a
                // description whose name is null or empty gives the plain connected text; a name
                // such as "Alpha" is formatted into the connected-to-server text.
                if (_serverDescription == null || string.IsNullOrEmpty(_serverDescription.ServerConnectRelatedInfo.Name))
                {
                    return _serverDescription != null
                        ? Translations.ConnectedText
                        : Translations.CheckingPreferencesText;
                }

                return string.Format(
                    Translations.ConnectedToServerText,
                    _serverDescription.ServerConnectRelatedInfo.Name);
            }
        }

        public TimeSpan PauseDuration { get; set; }

        public void Dispose()
        {
            _eventFacade.Unsubscribe(this);
        }

        /// <summary>
        /// Clears only the pause flag; the active item and the connection are left untouched.
        /// </summary>
        public async Task HandleAsync(AbortSnoozeMessage message, CancellationToken cancellationToken = new CancellationToken())
        {
            PausePressed = false;

            await Task.CompletedTask;
        }

        public async Task HandleAsync(DisconnectFromServerMessage message, CancellationToken cancellationToken = new CancellationToken())
        {
            // Closes the current active item, such as an open pause popup, before the disconnect
            // starts.
            await DeactivateItemAsync(ActiveItem, close: true);

            Disconnect();
        }

        public async Task HandleAsync(PauseConnectionMessage message, CancellationToken cancellationToken = new CancellationToken())
        {
            // Order matters: the popup is closed, the pause flag and duration are stored, and the
            // snooze intent is raised. DisconnectPressed is then cleared so the two flags don't
            // both read true, and only after that is the connection paused for message.Duration.
            await DeactivateItemAsync(ActiveItem, close: true, cancellationToken);

            PausePressed = true;
            PauseDuration = message.Duration;

            await _messagingBus.RaiseEvent(new UiSnoozeIntentNotification("431nwtg440", message.Duration));
            DisconnectPressed = false;
            await _uiVpnConnection.Pause(message.Duration);
        }

        /// <summary>
        /// Sets DisconnectPressed and clears PausePressed before awaiting the disconnect, so the
        /// flags already show the user's choice while the connection is torn down.
        /// </summary>
        public override async Task Disconnect()
        {
            _messagingBus.RaiseEvent(new UiDisconnectIntentNotification("431nwtg440"));
            _eventFacade.Publish(new UiConnectionClicked("status_bar", "disconnect")).SafeIgnore();

            DisconnectPressed = true;
            PausePressed = false;
            await _uiVpnConnection.Disconnect();
        }

        public async void Pause(object target, object displayLocation)
        {
            // Closes the current active item before a new pause popup is activated, so the old
            // popup does not stay active alongside it.
            await DeactivateItemAsync(ActiveItem, close: true);

            await _messagingBus.RaiseEvent(new UiSnoozeShownNotification("431nwtg440"));

            // Only a WPF FrameworkElement supplies a width. Convert.ToInt32 rounds ActualWidth to
            // the nearest integer, so 87.6 becomes 88; any other displayLocation keeps the
            // previous width.
            if (displayLocation is FrameworkElement element)
            {
                DisconnectButtonWidth = Convert.ToInt32(element.ActualWidth);
            }

            // The last argument tells the popup whether a server description is available.
            await ActivateItemAsync(new PauseConnectionPopupViewModel(
                target,
                _eventFacade,
                _autoConnectResolver,
                _autoConnectOnUntrustedWifiMessageBoxes,
                _trustedWifiManager,
                _serverDescription != null));
        }
    }
}
