/*
 * Drives the status panel while a VPN connection is being set up. It chooses between a
 * named-server text and a finding-best-server text, and lets the user cancel the attempt unless
 * the auto-connect message box stops it.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Status
{
    public class ConnectingStatusViewModel : BaseConnectingStatusViewModel
    {
        private readonly bool _explicitServer;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly ServerDescription _serverDescription;
        private readonly IMessagingBus _messagingBus;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

        public ConnectingStatusViewModel(
            IUiVpnConnection uiVpnConnection,
            ServerDescription serverDescription,
            bool explicitServer,
            IMessagingBus messagingBus,
            IFeatureConfigFacade featureConfigFacade,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes)
            : base(featureConfigFacade)
        {
            _uiVpnConnection = uiVpnConnection;
            _serverDescription = serverDescription;
            _explicitServer = explicitServer;
            _messagingBus = messagingBus;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
        }

        public override string Information
        {
            get
            {
                // The name is shown only when a description with a non-empty name exists and the
                // server was chosen explicitly. For example, an automatically picked server named
                // "Alpha" still shows the finding-best-server text.
                if (_serverDescription == null || string.IsNullOrEmpty(_serverDescription.ServerConnectRelatedInfo.Name) || _explicitServer == false)
                    return Translations.FindingBestServerText;
                else
                    return string.Format(Translations.ConnectingToAnyServerWithThreeDotsText, _serverDescription.ServerConnectRelatedInfo.Name);
            }
        }

        public override async Task Cancel()
        {
            // A true result from the untrusted Wi-Fi auto-connect message box ends the cancel
            // here, before any notification is raised or the connection is touched.
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage()) return;

            _messagingBus.RaiseEvent(new UiConnectCancelClickNotification("431nwtg440"));
            // Cancelling works by disconnecting the connection that is still being set up.
            _uiVpnConnection.Disconnect();
        }
    }
}
