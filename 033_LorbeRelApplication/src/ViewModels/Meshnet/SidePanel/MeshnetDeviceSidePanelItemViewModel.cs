/*
 * Represents one meshnet peer in the side panel, and can route VPN traffic through it. Most values
 * are read once from the IMeshnetSidePanelItem in the constructor, while Ip reads the item's
 * DeviceIp on every access. Connect must pass three guards: routing is possible, State reports no
 * VPN step in progress, and the validator approves. It then hands UiConnectParameters aimed at the
 * peer's server to IVpnConnectionController. Id depends only on the device's operating system
 * type.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Core;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Meshnet.SidePanel;

public class MeshnetDeviceSidePanelItemViewModel : MeshnetSidePanelItemViewModel
{
    private readonly IMeshnetSidePanelItem _meshnetSidePanelItem;
    private readonly IVpnConnectionController _vpnConnectionController;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IMeshnetTrafficRoutingValidator _meshnetTrafficRoutingValidator;
    private readonly IEventFacade _eventFacade;
    private bool _isTrafficRoutingPossible;
    private bool _isButtonElement;

    public MeshnetDeviceSidePanelItemViewModel(
        IMeshnetSidePanelItem meshnetSidePanelItem,
        SidePanelGroupDescriptor groupId,
        IVpnConnectionController vpnConnectionController,
        IAppSettingsManager appSettingsManager,
        IMeshnetTrafficRoutingValidator meshnetTrafficRoutingValidator,
        IEventFacade eventFacade)
        : base(groupId, meshnetSidePanelItem.DeviceDisplayName)
    {
        _meshnetSidePanelItem = meshnetSidePanelItem;
        _vpnConnectionController = vpnConnectionController;
        _appSettingsManager = appSettingsManager;
        _meshnetTrafficRoutingValidator = meshnetTrafficRoutingValidator;
        _eventFacade = eventFacade;

        Id = GetId();
        Name = _meshnetSidePanelItem.DeviceDisplayName;
        DeviceDisplayName = _meshnetSidePanelItem.DeviceDisplayName;
        PeerAllowsTrafficRouting = meshnetSidePanelItem.PeerAllowsTrafficRouting;
        IsRouting = meshnetSidePanelItem.IsRouting;
        // Routing is offered only for a peer that is online, allows routing and is not already
        // routing. IsRouting is nullable and the pattern requires exactly false, so a null value
        // also disables routing.
        IsTrafficRoutingPossible = meshnetSidePanelItem is { IsOnline: true, PeerAllowsTrafficRouting: true, IsRouting: false };
        IsButtonElement = meshnetSidePanelItem.IsButtonElement;
        DeviceType = _meshnetSidePanelItem.DeviceType;
    }

    public string Name { get; }

    public bool PeerAllowsTrafficRouting { get; }

    public bool IsTrafficRoutingPossible
    {
        get => _isTrafficRoutingPossible;
        set
        {
            if (_isTrafficRoutingPossible == value)
            {
                return;
            }

            _isTrafficRoutingPossible = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsButtonElement
    {
        get => _isButtonElement;
        set
        {
            if (_isButtonElement == value)
            {
                return;
            }

            _isButtonElement = value;
            NotifyOfPropertyChange();
        }
    }

    public bool? IsRouting { get; }

    public string DeviceDisplayName { get; }

    public string Id { get; }

    public string Ip => _meshnetSidePanelItem.DeviceIp;

    public DeviceType DeviceType { get; }

    private string GetId()
    {
        // Windows, MacOs and Linux map to their own ids, and every other DeviceType reuses the
        // Windows id.
        return _meshnetSidePanelItem.DeviceType switch
        {
            DeviceType.Windows => Consts.MeshnetSidePanelWindowsItemId,
            DeviceType.MacOs => Consts.MeshnetSidePanelMacItemId,
            DeviceType.Linux => Consts.MeshnetSidePanelLinuxItemId,
            _ => Consts.MeshnetSidePanelWindowsItemId
        };
    }

    public override async Task Connect()
    {
        // The synchronous checks run first, so the async validator is consulted only when both
        // pass.
        if (!IsTrafficRoutingPossible)
        {
            return;
        }

        if (State.VpnStateInProgress())
        {
            return;
        }

        // A false answer from the validator ends the call without building any parameters.
        if (!await _meshnetTrafficRoutingValidator.CanStartTrafficRouting())
        {
            return;
        }

        var connectParameters = new UiConnectParameters
        {
            Query = new VpnServerQuery(
                protocol: _appSettingsManager.Get().VpnProtocol,
                serverGroup: _meshnetSidePanelItem.Server.MetaData?.Category() ?? ServerGroup.ExitNode),
            DirectServerToConnect = _meshnetSidePanelItem.Server,
            ConnectionType = ConnectionType.MeshnetIp,
            AnalyticsData = new ConnectAnalyticsData { Origin = IsFromDashboard ? ConnectOrigin.DashboardMeshDevice : ConnectOrigin.SidePanelMeshDevice }
        };

        await _vpnConnectionController.Connect(connectParameters);
    }

    public async Task OpenMeshnetMainWindow()
    {
        await _eventFacade.PublishAsync(new ShowMeshnetMainWindow());
    }
}
