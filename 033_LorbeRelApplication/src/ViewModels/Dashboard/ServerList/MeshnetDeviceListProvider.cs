/*
 * Supplies Meshnet devices to the merged dashboard server list. It provides a source of devices,
 * the grouping, sorting and filter rules for them, and a way to connect to one. Every device falls
 * into one shared group key, which is also predefined so the group exists up front. Connecting
 * turns a Meshnet target into connection parameters through the builder and hands them to the VPN
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using Melranex.UI.Controls.Collections;
using LorbeRel.Resources;
using LorbeRel.Shared;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;
using IMeshnetTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IMeshnetTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList;

public class MeshnetDeviceListProvider : IConnectionTargetProvider
{
    /// <summary>
    /// This one instance is every item's group, the predefined group and the factory input, so all
    /// of them refer to the same key.
    /// </summary>
    private readonly MeshnetDeviceGroupKey _meshnetGroup = new() { Title = TranslationKeys.PageDashboardServerlistMeshnetSectiontitle };
    private readonly IUiConnectionParametersBuilder<IMeshnetTarget> _uiConnectionParametersBuilder;
    private readonly MeshnetDeviceModelList _meshnetDevices;
    private readonly IVpnConnectionController _vpnConnectionController;

    public GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }
    public ObservableRangeCollection<IConnectionTarget> Source { get; } = new();

    public DataTemplateSelector? DataTemplateSelector => null;

    /// <summary>
    /// Sets only the controller. Options and the parameters builder stay unset, and Source keeps
    /// its empty default.
    /// </summary>
    public MeshnetDeviceListProvider(IVpnConnectionController vpnConnectionController)
    {
        _vpnConnectionController = vpnConnectionController;
    }

    public bool IsItemSupported(object item)
    {
        // Claims only Meshnet device group keys and Meshnet devices, because the merged collection
        // needs exactly one provider to accept each item or key.
        return item is MeshnetDeviceGroupKey or MeshnetDevice;
    }

    public async Task Connect(IConnectionTarget item)
    {
        // Targets that are not Meshnet targets are ignored without error.
        if (item is not IMeshnetTarget meshnetTarget)
        {
            return;
        }

        var parameters = await _uiConnectionParametersBuilder.Build(meshnetTarget);
        await _vpnConnectionController.Connect(parameters);
    }

    public MeshnetDeviceListProvider(
        IUiConnectionParametersBuilder<IMeshnetTarget> uiConnectionParametersBuilder,
        MeshnetDeviceModelList meshnetDevices,
        IVpnConnectionController vpnConnectionController)
    {
        // Overwrites the empty collection from the property initializer with one built from the
        // device model list.
        Source = new ServerListMeshnetDeviceCollection(meshnetDevices);
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _vpnConnectionController = vpnConnectionController;
        // The group sorts by a constant key, so its place depends only on the keys other providers
        // return. The group filter keeps it only when some device's display name contains the
        // filter, ignoring case, or the filter is blank. With no devices, the group is filtered
        // out even for a blank filter. Item sorting casts to MeshnetDevice, so any other item type
        // throws there.
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
        {
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>()
            {
                Selector = _ => _meshnetGroup,
                Sort = new SortDescription<IConnectionTargetGroupKey>
                {
                    Selector = _ => "#3"
                },
                Predefined = new HashSet<IConnectionTargetGroupKey>() { _meshnetGroup },
                Factory = static x => x is MeshnetDeviceGroupKey groupKey ? new MeshnetDeviceGroup(groupKey) : new ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>(x),
                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>()
                {
                    Predicate = (group, filter) =>
                                group is MeshnetDeviceGroup && Source.OfType<MeshnetDevice>().Any(x =>
                                    x.OriginalDevice.DeviceDisplayName.ContainsIgnoringCase(filter)
                                    || filter.IsNullOrWhiteSpace())
                }
            },
            Item = new ItemOptions<IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTarget>
                {
                    Selector = static (x) => ((MeshnetDevice)x).OriginalDevice.DeviceDisplayName,
                },
                Filter = new FilterDescription<IConnectionTarget, string>
                {
                    Predicate = (item, filter) => item is MeshnetDevice device && device.OriginalDevice.DeviceDisplayName.ContainsIgnoringCase(filter),
                }
            }
        };
    }
}
