/*
 * Status box shown while connected through a Meshnet exit node, with that node's name in the text.
 * Disconnect raises a disconnect-intent notification on the messaging bus, sets DisconnectPressed,
 * then asks the VPN connection to disconnect. Opening the tooltip shows the loading text and
 * requests fresh ISP information.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Status.Meshnet
{
    [SuppressMessage("ReSharper", "PublicConstructorInNonPublicClass", Justification = "Internal constructor should be avoided from calling outside of assembly.")]
    public class MeshnetConnectedStatusViewModel : BaseConnectedStatusViewModel
    {
        private readonly IMessagingBus _messagingBus;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly string _serverName;
        private readonly IIspInformationProvider _ispInformationProvider;

        public MeshnetConnectedStatusViewModel(IspTooltipInformation tooltipInformation, IMessagingBus messagingBus, 
            IFeatureConfigFacade featureConfigFacade, IUiVpnConnection uiVpnConnection, IEventFacade eventFacade,
            string serverName, IIspInformationProvider ispInformationProvider)
            : base(tooltipInformation, featureConfigFacade, eventFacade)
        {
            _messagingBus = messagingBus;
            _uiVpnConnection = uiVpnConnection;
            _serverName = serverName;
            StatusType = StatusType.Meshnet;
            _ispInformationProvider = ispInformationProvider;
        }

        public override string Information => string.Format(Translations.ConnectedToServerText, _serverName);

        public override async Task Disconnect()
        {
            await _messagingBus.RaiseEvent(new UiDisconnectIntentNotification("431nwtg440"));
            // The notification is awaited before the flag is set and before the disconnect starts.
            DisconnectPressed = true;
            await _uiVpnConnection.Disconnect();
        }

        public override async Task ToolTipOpening()
        {
            // A new loading instance replaces the tooltip at once. Nothing is read back from
            // UpdateIspInformation here, so the loading text stays until something else sets
            // TooltipInformation, such as VpnStatesStatusViewModel.UpdateIp on the active item.
            TooltipInformation = IspTooltipInformation.InformationLoading;
            await _ispInformationProvider.UpdateIspInformation(true);
        }
    }
}
