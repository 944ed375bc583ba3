/*
 * Feeds a grouped list with an observable range collection of targets, grouping options keyed by
 * IConnectionTargetGroupKey, an item type check, and an async Connect whose isSearch defaults to
 * false.
 */
using System.Threading.Tasks;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Collections;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

public interface IConnectionTargetProvider
{
    ObservableRangeCollection<IConnectionTarget> Source { get; }
    GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }
    bool IsItemSupported(object item);
    Task Connect(IConnectionTarget item, ConnectionSource source, bool isSearch = false);
}
