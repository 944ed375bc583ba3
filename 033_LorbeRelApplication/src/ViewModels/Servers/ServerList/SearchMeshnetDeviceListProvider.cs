/*
 * Supplies the search overlay with Meshnet peer devices as connection targets under a single
 * Meshnet tab, and keeps each device's displayed connection state in step with VPN and Meshnet
 * events. The constructor wraps the injected device list in the collection exposed as Source and
 * builds the grouping, sorting and filtering options the overlay applies to it. The notification
 * handlers update per-device ConnectionState, ConnectingToPeer and IsRoutingTrafficTrough flags,
 * and toggle the group's IsEnabled when Meshnet visibility changes. Connect validates routing,
 * clears every device's routing flags, marks the chosen device as connecting and then asks the
 * connector to start routing to its public key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Services;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.UIServices.Meshnet;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using ConnectionState = LorbeRel.Application.ViewModels.Servers.ServerList.Models.ConnectionState;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class SearchMeshnetDeviceListProvider
    : ISearchOverlayConnectionTargetProvider,
      ISubscribedEventHandler<VpnConnectionStateChanged>,
      IEventHandler<ResetPeersUiState>,
      IUiEventHandler<ShouldMeshnetBeShownChanged>
{
    /// <summary>
    /// One key object serves as the group selector result, the predefined group and the factory
    /// input; its IsEnabled is changed in the constructor and in the ShouldMeshnetBeShownChanged
    /// handler, and the group filter watches that property.
    /// </summary>
    private readonly MeshnetDeviceGroupKey _meshnetGroup = new()
    {
        Title = TranslationKeys.ServerListSearchOverlayMeshnetDeviceListTab,
        AutomationId = "ServerList_SearchOverlayMeshnetDeviceListTabHeader"
    };
    
    private readonly MeshnetTrafficRoutingConnector _trafficRoutingConnector;
    private readonly IMeshnetTrafficRoutingValidator _meshnetTrafficRoutingValidator;
    private readonly MeshnetDeviceModelList _meshnetDevices;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly IConnectionStateService _connectionStateService;

    public GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }
    /// <summary>
    /// The constructor assigns a ServerListMeshnetDeviceCollection built over the injected device
    /// list, so this initial empty collection is never the one in use.
    /// </summary>
    public ObservableRangeCollection<IConnectionTarget> Source { get; } = new();

    public SearchMeshnetDeviceListProvider(
        MeshnetDeviceModelList meshnetDevices,
        IMeshnetContext context,
        MeshnetTrafficRoutingConnector trafficRoutingConnector,
        IMeshnetTrafficRoutingValidator meshnetTrafficRoutingValidator,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        IConnectionStateService connectionStateService)
    {
        _trafficRoutingConnector = trafficRoutingConnector;
        _meshnetTrafficRoutingValidator = meshnetTrafficRoutingValidator;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        _connectionStateService = connectionStateService;
        Source = new ServerListMeshnetDeviceCollection(meshnetDevices);
        _meshnetDevices = meshnetDevices;
        
        // Sets the starting visibility of the tab; later changes arrive through the
        // ShouldMeshnetBeShownChanged handler.
        _meshnetGroup.IsEnabled = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();

        // Every item maps to the one Meshnet group, which is predefined so it exists even with no
        // devices. With a blank filter the group shows only when IsEnabled; with filter text it
        // shows whenever some device passes OnItemFilter, whatever IsEnabled is. The item sort key
        // prefixes the display name with "0" for online devices allowing routing, "1" for online
        // ones that don't, "2" for offline ones, so an online non-routing "Laptop" keys as
        // "1Laptop" and sorts after an online routing "Zed" keyed "0Zed".
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
        {
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>
            {
                Selector = _ => _meshnetGroup,
                Sort = new SortDescription<IConnectionTargetGroupKey>
                {
                    Selector = _ => "#4"
                },
                Predefined = new HashSet<IConnectionTargetGroupKey> { _meshnetGroup },
                Factory = _ => new MeshnetDeviceGroup(_meshnetGroup, context),
                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>
                {
                    Predicate = (group, filter) => group.Key is MeshnetDeviceGroupKey { IsEnabled: true } && filter.IsNullOrWhiteSpace() ||
                        !filter.IsNullOrWhiteSpace() && Source.OfType<MeshnetDeviceModel>().Any(x => OnItemFilter(x, filter)),
                    Properties = new HashSet<string>
                    {
                        nameof(MeshnetDeviceGroupKey.IsEnabled)
                    }
                }
            },
            Item = new ItemOptions<IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTarget>
                {
                    Selector = item => item is MeshnetDeviceModel device
                        ? $"{(device.IsOnline
                            ? device.PeerAllowsTrafficRouting
                                ? "0"
                                : "1"
                            : "2")}{device.DeviceDisplayName}"
                        : 0,
                    // The list of items in Meshnet views does not depend on IsRouting state. It will only be sorted upon the first time Meshnet tab selection.
                    // Adding "IsRouting" property allows the list on views to refresh when IsRouting property changes.
                    Properties = new HashSet<string>
                    {
                        nameof(MeshnetDeviceModel.IsOnline),
                        nameof(MeshnetDeviceModel.DeviceDisplayName),
                        nameof(MeshnetDeviceModel.PeerAllowsTrafficRouting),
                        nameof(MeshnetDeviceModel.IsRouting)
                    }
                },
                Filter = new FilterDescription<IConnectionTarget, string>
                {
                    Predicate = OnItemFilter,
                    Properties = new HashSet<string>
                    {
                        nameof(MeshnetDeviceModel.DeviceDisplayName),
                        nameof(MeshnetDeviceModel.IsTrafficRoutingSupported)
                    }
                }
            }
        };
    }

    /// <summary>
    /// Translates the VPN state into the per-device display state; a disconnected or offline tunnel
    /// shows as Paused when the dashboard's connection state is Paused.
    /// </summary>
    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        var state = notification.State.State switch
        {
            VpnState.Connected => ServerVpnState.Connected,
            VpnState.Pausing or VpnState.Disconnecting => ServerVpnState.Connecting,
            VpnState.NetworkOffline or VpnState.Disconnected => _connectionStateService.State.State == global::LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.ConnectionState.Paused ? ServerVpnState.Paused : ServerVpnState.Disconnected,
            _ => ServerVpnState.Unknown
        };

        // Clears every device that currently shows a known state before the new one is applied, so
        // at most the matched device is left showing a state.
        Source.OfType<MeshnetDeviceModel>().Where(x => x.ConnectionState.VpnState != ServerVpnState.Unknown).ForEach(x => x.ConnectionState = ConnectionState.Default);

        // The key is null when the connection carries no direct server parameters.
        var connectionPublicKey = notification.State.ConnectionParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.PublicKey;
        var meshnetDevice = Source.OfType<MeshnetDeviceModel>().FirstOrDefault(x => x.PublicKey == connectionPublicKey);
        if (meshnetDevice is not null)
        {
            meshnetDevice.ConnectionState = new ConnectionState(state, ServerGroup.Meshnet);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The overlay routes only the Meshnet group key and device models to this provider.
    /// </summary>
    public bool IsItemSupported(object item)
    {
        return item is MeshnetDeviceGroupKey or MeshnetDeviceModel;
    }

    /// <summary>
    /// A device passes only if it supports traffic routing and its display name contains the
    /// filter, ignoring case; a null filter is passed on as an empty string. Non-device targets
    /// never pass. Both the item filter and the group filter's Any check use this method.
    /// </summary>
    private bool OnItemFilter(IConnectionTarget item, string filter)
    {
        return item is MeshnetDeviceModel meshnetDeviceModel
            && meshnetDeviceModel.DeviceDisplayName.ContainsIgnoringCase(filter ?? string.Empty)
            && meshnetDeviceModel.IsTrafficRoutingSupported;
    }

    /// <summary>
    /// Returns false with nothing changed when the item is not a device or the validator refuses
    /// routing. Otherwise every device's flags are cleared first so only the chosen one appears
    /// connecting, then routing is awaited and true is returned.
    /// </summary>
    public async Task<bool> Connect(
        IConnectionTarget item,
        ConnectionSource source,
        bool isSearch)
    {
        if (item is not MeshnetDeviceModel meshnetDevice || !await _meshnetTrafficRoutingValidator.CanStartTrafficRouting())
        {
            return false;
        }

        ChangeUiStatusToDisconnected();
        meshnetDevice.ConnectingToPeer = true;
        await _trafficRoutingConnector.StartRouting(meshnetDevice.PublicKey);
        
        return true;
    }

    /// <summary>
    /// Walks the injected device list rather than Source and leaves ConnectionState untouched; only
    /// the routing and connecting flags are reset.
    /// </summary>
    private void ChangeUiStatusToDisconnected()
    {
        foreach (var device in _meshnetDevices)
        {
            device.IsRoutingTrafficTrough = false;
            device.ConnectingToPeer = false;
        }
    }
    
    /// <summary>
    /// A null or empty IP resets all devices. A matching, non-empty device has its connecting flag
    /// cleared and is shown as Disconnected; otherwise it falls back to resetting every device.
    /// </summary>
    private void SetMeshnetPeerUiStatusToDisconnected(string ip)
    {
        if (string.IsNullOrEmpty(ip))
        {
            ChangeUiStatusToDisconnected();
            return;
        }

        var meshnetDevice = _meshnetDevices.FirstOrDefault(x => x.DeviceIp == ip);
        // Comparing with false makes a missing device take the else branch as well as an empty
        // one.
        if (meshnetDevice?.IsEmpty == false)
        {
            meshnetDevice.ConnectingToPeer = false;
            meshnetDevice.ConnectionState = new ConnectionState(ServerVpnState.Disconnected, ServerGroup.Meshnet);
        }
        else
        {
            ChangeUiStatusToDisconnected();
        }
    }

    /// <summary>
    /// Resets the peer with the notification's IP, or all peers when none is given.
    /// </summary>
    public Task Handle(ResetPeersUiState resetPeersUiState, CancellationToken cancellationToken)
    {
        SetMeshnetPeerUiStatusToDisconnected(resetPeersUiState.Ip);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Re-queries availability; since the group filter lists IsEnabled among its watched
    /// properties, the change re-evaluates whether the tab is shown.
    /// </summary>
    public Task Handle(ShouldMeshnetBeShownChanged notification, CancellationToken cancellationToken)
    {
        _meshnetGroup.IsEnabled = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();

        return Task.CompletedTask;
    }
}
