/*
 * Builds a grouped list of connection targets from the search list's source, excluding
 * dedicated-IP groups and servers. It reuses the search provider's grouping, sorting and filtering
 * options. CreateOptions copies those options and wraps both filter predicates so the exclusion
 * checks run first. SortItems re-sorts each group's items using the stored item sort settings.
 */
using System;
using System.Linq;

using Melranex.UI.Controls.Collections;

using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation;

public sealed class SpecificLocationConnectionTargetGroupedObservableCollection
	: GroupedObservableCollection<IConnectionTargetGroupKey, IConnectionTarget>
{
	/// <summary>
	/// Passes searchServerList.Source as the base source, and takes its options from the provider.
	/// </summary>
	public SpecificLocationConnectionTargetGroupedObservableCollection(
		SearchConnectionTargetGroupedObservableCollection searchServerList,
		SearchServerListProvider vpnServerProvider
	) : base(CreateOptions(vpnServerProvider), searchServerList.Source) { }

	/// <summary>
	/// Only the items inside each group are re-sorted, using the item selector and direction; the
	/// order of the groups themselves is left alone.
	/// </summary>
	public void SortItems()
	{
		foreach (var group in this)
		{
			group.Source.Sort(Options.Item.Sort.Selector, Options.Item.Sort.Direction);
		}
	}

	private static GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> CreateOptions(SearchServerListProvider vpnServerProvider)
	{
		var group = vpnServerProvider.Options.Group;
		var item = vpnServerProvider.Options.Item;

		// Predefined keys are narrowed into a new set so that no dedicated-IP group is predefined.
		return new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
		{
			Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>
			{
				Sort = group.Sort,
				Selector = group.Selector,
				Properties = group.Properties,
				Predefined = group.Predefined
					.Where((key) => IsSupported(key))
					.ToHashSet(),
				Filter = new()
				{
#pragma warning disable CS8604,RCS1155 // "group.Filter.Predicate" is not null;  "StringComparer.OrdinalIgnoreCase" by default
					Predicate = (grouping, filter) =>
					{
						// IsSupported is checked first, so the provider's predicate is never
						// called for a DedicatedIpGroupKey.
						return IsSupported(grouping.Key) && group.Filter.Predicate(grouping, filter);
					},
#pragma warning restore RCS1155 // Use StringComparer when comparing strings
#pragma warning restore CS8604 // Possible null reference argument.
					Properties = group.Filter.Properties,
				},
				Factory = group.Factory
			},
			Item = new ItemOptions<IConnectionTarget>
			{
				Sort = item.Sort,
				ObservedProperties = item.ObservedProperties,
				Filter = new()
				{
#pragma warning disable CS8604,RCS1155 // "item.Filter.Predicate" is not null;  "StringComparer.OrdinalIgnoreCase" by default
					Predicate = (target, filter) =>
					{
						// A DedicatedIpServer is rejected before IsItemSupported or the provider's
						// predicate is consulted; other targets must pass both.
						return IsSupported(target, vpnServerProvider) && item.Filter.Predicate(target, filter);
					},
#pragma warning restore RCS1155 // Use StringComparer when comparing strings
#pragma warning restore CS8604 // Possible null reference argument.
					Properties = item.Filter.Properties
				}
			}
		};
	}

	private static bool IsSupported(IConnectionTargetGroupKey key)
	{
		return key is not DedicatedIpGroupKey;
	}

	/// <summary>
	/// Adds the provider's own support check on top of the dedicated-IP type exclusion.
	/// </summary>
	private static bool IsSupported(IConnectionTarget target, ISearchOverlayConnectionTargetProvider vpnServerProvider)
	{
		return target is not DedicatedIpServer
			&& vpnServerProvider.IsItemSupported(target);
	}
}
