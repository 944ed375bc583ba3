/*
 * Registers the search feature in the dependency container: the per-tab state objects, the
 * title-bar search view model, and the search server list with its helpers. Each class that fills
 * several roles is registered once as a concrete singleton. Every interface it serves is a factory
 * that resolves that same instance, so event handlers, startup hooks and views all share one
 * object.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar.Extensions;
using LorbeRel.Application.Messages.Search;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Search;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Application.ViewModels.Search;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSearch(this IServiceCollection services)
    {
        return services
            .AddDedicatedIpTab()
            .AddDedicatedServerTab()
            .AddMeshnetTab()
            .AddTitleBarSearch<SearchResultViewModel>()
            .AddSingleton<ServerListSortViewModel>()
            .AddSingleton<SearchResultViewModel>()
            .AddSingleton<ISearchResultViewModel>(x => x.GetRequiredService<SearchResultViewModel>())
            .AddSingleton<SearchServerListViewModel>()
            .AddSingleton<ISearchServerListViewModelAnalytics, SearchServerListViewModelAnalytics>()
            .AddSingleton<ISearchServerListViewModelHelper, SearchServerListViewModelHelper>()
            .AddSingleton<IAfterStartup>(x => x.GetRequiredService<SearchServerListViewModel>())
            .AddSingleton<SearchConnectionTargetGroupedObservableCollection>()
            .AddSingleton<NoResultsFoundViewModel>()
            .AddSingleton<IEventHandler<ClearAndDeactivateSearch>>(x => x.GetRequiredService<SearchResultViewModel>())
            .AddSingleton<IEventHandler<ActivateSearch>>(x => x.GetRequiredService<SearchResultViewModel>());
    }

    private static IServiceCollection AddDedicatedIpTab(this IServiceCollection services)
    {
        return services
            .AddSingleton<SearchDedicatedIpTabState>()
            .AddSingleton<IEventHandler<global::LorbeRel.Core.Messages.DedicatedIp.DedicatedIpUiUpdateRequested>>(x => x.GetRequiredService<SearchDedicatedIpTabState>())
            .AddSingleton<IEventHandler<Application.Messages.DedicatedIP.FcDedicatedIPUpsellBannerEnabledChanged>>(x => x.GetRequiredService<SearchDedicatedIpTabState>())
            .AddSingleton<IEventHandler<ServerListUpdated>>(x => x.GetRequiredService<SearchDedicatedIpTabState>());
    }

    private static IServiceCollection AddDedicatedServerTab(this IServiceCollection services)
    {
        return services
            .AddSingleton<SearchDedicatedServerTabState>()
            .AddSingleton<IEventHandler<BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp.DedicatedServerListUpdated>>(x => x.GetRequiredService<SearchDedicatedServerTabState>());
    }

    private static IServiceCollection AddMeshnetTab(this IServiceCollection services)
    {
        return services
            .AddSingleton<SearchMeshnetTabState>()
            .AddSingleton<IEventHandler<global::LorbeRel.Core.Messages.Meshnet.MeshnetStateEvent>>(x => x.GetRequiredService<SearchMeshnetTabState>())
            .AddSingleton<IEventHandler<global::LorbeRel.Core.Messages.Meshnet.MeshnetPeersUpdated>>(x => x.GetRequiredService<SearchMeshnetTabState>());
    }
}
