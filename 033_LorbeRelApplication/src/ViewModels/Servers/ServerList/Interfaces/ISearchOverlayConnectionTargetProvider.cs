/*
 * Has the same members as IConnectionTargetProvider, except that Connect returns Task<bool>, so
 * the caller gets an outcome back. Implementations decide what true means.
 */
using System.Threading.Tasks;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Collections;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

public interface ISearchOverlayConnectionTargetProvider
{
    ObservableRangeCollection<IConnectionTarget> Source { get; }
    GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }
    bool IsItemSupported(object item);
    Task<bool> Connect(IConnectionTarget item, ConnectionSource source, bool isSearch = false);
}
