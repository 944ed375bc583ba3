/*
 * Side panel entry for one Meshnet peer. It is named after the peer's MagicDNS name and gets an
 * icon from its online status and device type. Clicking it starts a mesh VPN connection directly
 * to that peer's server. Reading Id recomputes the icon each time, so the icon follows the item's
 * current state.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.SidePanel
{
    public class MeshnetDeviceSidePanelItemViewModel : MeshnetSidePanelItemViewModel
    {
        private readonly IMeshnetSidePanelItem _meshnetSidePanelItem;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAppSettingsManager _settingsManager;

        public MeshnetDeviceSidePanelItemViewModel(
            IMeshnetSidePanelItem meshnetSidePanelItem,
            SidePanelGroupDescriptor groupId,
            IUiVpnConnection uiVpnConnection,
            IAppSettingsManager settingsManager) : base(groupId, meshnetSidePanelItem.MagicDns)
        {
            _meshnetSidePanelItem = meshnetSidePanelItem;
            _uiVpnConnection = uiVpnConnection;
            _settingsManager = settingsManager;
            Name = _meshnetSidePanelItem.MagicDns;
            SetIconAndGetId();
        }

        public string Name { get; }

        /// <summary>
        /// Reading Id also refreshes LeftIconType as a side effect.
        /// </summary>
        public string Id => SetIconAndGetId();

        private string SetIconAndGetId()
        {
            LeftIconType = MeshnetDeviceHelper.SelectIconTypeForDevice(_meshnetSidePanelItem.IsOnline, _meshnetSidePanelItem.DeviceType);
            // Each device type maps to a per-platform id; any type other than the three listed
            // falls back to the Windows id.
            switch (_meshnetSidePanelItem.DeviceType)
            {
                case MeshnetDeviceType.Windows:
                    return Consts.MeshnetSidePanelWindowsItemId;
                case MeshnetDeviceType.MacOS:
                    return Consts.MeshnetSidePanelMacItemId;
                case MeshnetDeviceType.Linux:
                    return Consts.MeshnetSidePanelLinuxItemId;
                default:
                    return Consts.MeshnetSidePanelWindowsItemId;
            }
        }

        public override async Task Connect()
        {
            // A click while the VPN connection is changing state is dropped, not queued.
            if (State.VpnStateInProgress())
            {
                return;
            }

            // DirectServerToConnect pins the connection to this peer's server, while the query
            // carries the protocol from app settings. The category comes from the server metadata
            // and falls back to ExitNode when the metadata or its category is missing.
            var parameters = new UiConnectParameters
            {
                Query = new VpnServerQuery(_settingsManager.Get().VpnProtocol, _meshnetSidePanelItem.Server.MetaData?.Category() ?? ServerGroup.ExitNode),
                DirectServerToConnect = _meshnetSidePanelItem.Server,
                ConnectionType = ConnectionType.Mesh,
                AnalyticsData = new AnalyticsData
                {
                    ConnectionAnalyticType = ConnectionAnalyticType.MeshnetTrayStart
                }
            };
            await _uiVpnConnection.Connect(parameters);
        }
    }
}
