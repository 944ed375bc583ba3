/*
 * Status box shown while connecting to a Meshnet exit node, with that node's name in the
 * connecting text. Cancel first offers the untrusted Wi-Fi auto-connect message box. Only when
 * that returns false does it raise the cancel-click notification and ask the VPN connection to
 * disconnect.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Status.Meshnet
{
    [SuppressMessage("ReSharper", "PublicConstructorInNonPublicClass",
        Justification = "Internal constructor should be avoided from calling outside of assembly.")]
    public class MeshnetConnectingStatusViewModel : BaseConnectingStatusViewModel
    {
        private readonly IMessagingBus _messagingBus;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly string _serverName;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

        public MeshnetConnectingStatusViewModel(IUiVpnConnection uiVpnConnection, string serverName,
            IMessagingBus messagingBus, IFeatureConfigFacade featureConfigFacade, IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes) :
            base(featureConfigFacade)
        {
            _messagingBus = messagingBus;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _serverName = serverName;
            _uiVpnConnection = uiVpnConnection;
        }

        public override string Information => string.Format(Translations.ConnectingToAnyServerWithThreeDotsText, _serverName);

        public override async Task Cancel()
        {
            // A true result ends Cancel and leaves the connection attempt running, so the
            // notification and the disconnect are skipped.
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
            {
                return;
            }

            // Neither this call nor Disconnect below is awaited, so Cancel can finish before
            // either task completes.
            _messagingBus.RaiseEvent(new UiConnectCancelClickNotification("431nwtg440"));
            _uiVpnConnection.Disconnect();
        }
    }
}
