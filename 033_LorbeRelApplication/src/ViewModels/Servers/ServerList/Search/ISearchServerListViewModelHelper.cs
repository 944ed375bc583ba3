/*
 * Connects from search using optional command parameters, an empty-search flag and a cancellation
 * token. The parameters may be null.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Servers.ServerList.CommandParameters;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;
public interface ISearchServerListViewModelHelper
{
    Task Connect(
        ConnectCommandParameters? parameters,
        bool isSearchEmpty,
        CancellationToken ct);
}
