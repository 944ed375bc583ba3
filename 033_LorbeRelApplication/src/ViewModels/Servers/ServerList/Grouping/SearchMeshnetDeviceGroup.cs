/*
 * Observable group of Meshnet devices found by search, tied to the "SearchMeshnetDeviceGroup" data
 * template. It also keeps the IMeshnetContext given at construction and exposes it read-only.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;

[DataTemplate("SearchMeshnetDeviceGroup")]
public class SearchMeshnetDeviceGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
{
    public SearchMeshnetDeviceGroup(SearchMeshnetDeviceGroupKey key, IMeshnetContext context)
        : base(key)
    {
        Context = context;
    }

    public IMeshnetContext Context { get; }
}

public record SearchMeshnetDeviceGroupKey : CommonSideGroup;
