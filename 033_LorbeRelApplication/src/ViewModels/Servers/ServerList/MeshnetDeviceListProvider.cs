/*
 * Exposes meshnet peer devices as connection targets in the grouped server list and starts traffic
 * routing through a chosen peer. The constructor wraps the shared device list as Source and builds
 * grouping options that place every item in one predefined meshnet group, with sorting and
 * filtering for both the group and the items. Connect checks that routing may start, clears the UI
 * state of every device, marks the chosen device as connecting and starts routing by its public
 * key. ResetPeersUiState events clear that UI state again, either for one peer matched by IP or
 * for all devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.UIServices.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Resources;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Vpn.Services;
using LorbeRel.Shared;
using Melranex.UI.Controls.Collections;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Meshnet;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class MeshnetDeviceListProvider : IConnectionTargetProvider,
    IEventHandler<ResetPeersUiState>,
    IEventHandler<ShouldMeshnetBeShownChanged>
{
    private readonly MeshnetTrafficRoutingConnector _trafficRoutingConnector;
    private readonly IMeshnetTrafficRoutingValidator _meshnetTrafficRoutingValidator;
    private readonly MeshnetDeviceModelList _meshnetDevices;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;

    private readonly MeshnetDeviceGroupKey _meshnetGroup = new()
    {
        Title = TranslationKeys.Server_meshnet_tab_title,
        AutomationId = "ServerList_MeshnetDeviceListTabHeader"
    };

    public GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }

    public ObservableRangeCollection<IConnectionTarget> Source { get; } = new();

    public MeshnetDeviceListProvider(
        MeshnetDeviceModelList meshnetDevices,
        IMeshnetContext context,
        MeshnetTrafficRoutingConnector trafficRoutingConnector,
        IMeshnetTrafficRoutingValidator meshnetTrafficRoutingValidator,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker)
    {
        _trafficRoutingConnector = trafficRoutingConnector;
        _meshnetTrafficRoutingValidator = meshnetTrafficRoutingValidator;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;

        Source = new ServerListMeshnetDeviceCollection(meshnetDevices);

        // One group instance is created here, and Factory returns it for any key, so the same
        // group object is reused.
        var meshnetGroup = new MeshnetDeviceGroup(_meshnetGroup, context);

        _meshnetDevices = meshnetDevices;

        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
        {
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>
            {
                Selector = _ => _meshnetGroup,
                Sort = new SortDescription<IConnectionTargetGroupKey>
                {
                    Selector = _ => "#4",
                },
                Predefined = [_meshnetGroup],
                Factory = x => meshnetGroup,
                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>
                {
                    Predicate = (group, filter) => (group is MeshnetDeviceGroup && filter.IsNullOrWhiteSpace()
                                                   || !filter.IsNullOrWhiteSpace() &&
                                                   Source.OfType<MeshnetDeviceModel>().Any(x => OnItemFilter(x, filter)))
                                                   && _meshnetAvailabilityChecker.ShouldMeshnetBeShown(),
                }
            },
            Item = new ItemOptions<IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTarget>
                {
                    Selector = x => x is MeshnetDeviceModel item
                        ? (!item.IsOnline || !item.PeerAllowsTrafficRouting || item.IsRouting ? "1" : "0") + item.DeviceDisplayName
                        : 0,
                    Properties = new HashSet<string> { nameof(MeshnetDeviceModel.IsOnline), nameof(MeshnetDeviceModel.DeviceDisplayName), nameof(MeshnetDeviceModel.PeerAllowsTrafficRouting), nameof(MeshnetDeviceModel.IsRouting) }
                },
                Filter = new FilterDescription<IConnectionTarget, string>
                {
                    Predicate = OnItemFilter,
                    Properties = new HashSet<string> { nameof(MeshnetDeviceModel.DeviceDisplayName), nameof(MeshnetDeviceModel.IsTrafficRoutingSupported) }
                }
            }
        };
    }

    public bool IsItemSupported(object item)
    {
        return item is MeshnetDeviceGroupKey or MeshnetDeviceModel;
    }

    /// <summary>
    /// Only meshnet devices that support traffic routing pass, and the name match ignores case; a filter not yet set
    /// matches every name.
    /// </summary>
    private bool OnItemFilter(IConnectionTarget item, string filter)
    {
        return item is MeshnetDeviceModel device
                   && device.DeviceDisplayName.ContainsIgnoringCase(filter ?? string.Empty)
                   && device.IsTrafficRoutingSupported;
    }

    public async Task Connect(IConnectionTarget item, ConnectionSource source, bool isSearch)
    {
        // Non-device items, or a failed routing check, return before any UI state changes.
        if (item is not MeshnetDeviceModel meshnetDevice || !await _meshnetTrafficRoutingValidator.CanStartTrafficRouting())
        {
            return;
        }

        // Resetting every device first means that, once this method sets the flag, the chosen
        // device is the only one marked as connecting before StartRouting is awaited.
        ChangeUiStatusToDisconnected();
        meshnetDevice.ConnectingToPeer = true;
        await _trafficRoutingConnector.StartRouting(meshnetDevice.PublicKey);
    }

    private void ChangeUiStatusToDisconnected()
    {
        foreach (var meshnetDevice in _meshnetDevices)
        {
            meshnetDevice.IsRoutingTrafficTrough = false;

            meshnetDevice.ConnectingToPeer = false;
        }
    }

    /// <summary>
    /// A null or empty IP resets every device. A matching non-empty peer has only its connecting
    /// flag cleared, and its routing flag is left as is. An unknown IP, or a matched peer that is
    /// empty, resets every device.
    /// </summary>
    private void SetMeshnetPeerUiStatusToDisconnected(string ip)
    {
        if (string.IsNullOrEmpty(ip))
        {
            ChangeUiStatusToDisconnected();
            return;
        }

        var peer = _meshnetDevices.FirstOrDefault(x => x.DeviceIp == ip);

        // This is true only when a peer was found and is not empty; a null peer gives null, which
        // is not equal to false.
        if (peer?.IsEmpty == false)
        {
            peer.ConnectingToPeer = false;
            return;
        }

        ChangeUiStatusToDisconnected();
    }

    public Task Handle(ResetPeersUiState resetPeersUiState, CancellationToken cancellationToken)
    {
        SetMeshnetPeerUiStatusToDisconnected(resetPeersUiState.Ip);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Does nothing here; the group filter calls ShouldMeshnetBeShown itself each time it is
    /// evaluated.
    /// </summary>
    public Task Handle(ShouldMeshnetBeShownChanged notification, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
