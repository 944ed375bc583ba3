/*
 * Shared search-sort settings: a flag for empty search input and one sort type per group, covering
 * all four ServerListSortGroup members. A method alongside returns an IComparable key for a
 * connection target.
 */
using System;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public interface IServerListSearchComparableProvider
{
    bool IsSearchInputEmpty { get; set; }

    ServerListSortType CountryGroupSortType { get; set; }

    ServerListSortType ObfuscatedGroupSortType { get; set; }

    ServerListSortType DoubleVpnGroupSortType { get; set; }

    ServerListSortType OnionOverVpnGroupSortType { get; set; }

    IComparable GetConnectionTargetComparable(IConnectionTarget item);
}
