/*
 * Search analytics hooks: one on connect, which takes an empty-search flag, and one for a
 * submitted query.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;
public interface ISearchServerListViewModelAnalytics
{
    void SendConnectAnalytics(IConnectionTarget connectionTarget, bool isSearchEmpty);
    void SendSearchSubmittedAnalytics(string searchQuery);
}
