/*
 * Contract for a source of connection targets. It exposes an observable range collection, options
 * for grouping that collection by group key, a check of whether an item is supported, and an
 * asynchronous connect to one target.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Collections;
using Melranex.UI.Controls.Collections;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces
{
    public interface IConnectionTargetProvider
    {
        ObservableRangeCollection<IConnectionTarget> Source { get; }

        GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }

        bool IsItemSupported(object item);

        Task Connect(IConnectionTarget item);
    }
}
