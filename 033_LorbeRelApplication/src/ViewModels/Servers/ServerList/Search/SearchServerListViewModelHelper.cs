/*
 * Runs a connect request made from search. It picks the single provider that supports the target,
 * switches to the dashboard tab and sends analytics. It then asks the provider to connect, and
 * clears the search only if connecting started. Fastest-city targets are replaced by their country
 * before the provider sees them, while analytics still receives the original target.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Application.Messages.Search;
using LorbeRel.Application.ViewModels.Servers.ServerList.CommandParameters;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;

public sealed class SearchServerListViewModelHelper : ISearchServerListViewModelHelper
{
    /// <summary>
    /// Route passed to NavigateToMainTab before connecting.
    /// </summary>
    private const string DashboardUri = "dashboard";

    private readonly ISearchOverlayConnectionTargetProvider[] _connectionProviders;
    private readonly ISearchServerListViewModelAnalytics _analytics;
    private readonly INavigator _navigator;
    private readonly IEventFacade _eventFacade;

    public SearchServerListViewModelHelper(ISearchOverlayConnectionTargetProvider[] connectionProviders,
        ISearchServerListViewModelAnalytics analytics,
        INavigator navigator,
        IEventFacade eventFacade)
    {
        _connectionProviders = connectionProviders;
        _analytics = analytics;
        _navigator = navigator;
        _eventFacade = eventFacade;
    }

    public async Task Connect(ConnectCommandParameters parameters, bool isSearchEmpty, CancellationToken ct)
    {
        var target = parameters?.Target;
        // A null parameters object or a null Target makes the whole call do nothing.
        if (target is not null && parameters is not null)
        {
            // With no supporting provider the result is null and nothing happens. If two or more
            // providers support the same target, SingleOrDefault throws InvalidOperationException.
            var provider = _connectionProviders.SingleOrDefault(x => x.IsItemSupported(target));
            if (provider is not null)
            {
                // Navigation and analytics run before the connect call, so they still happen when
                // the provider returns false.
                await _navigator.NavigateToMainTab(DashboardUri, ct);
                _analytics.SendConnectAnalytics(target, isSearchEmpty);
                // Analytics has already seen the original target, so its "fastest" value is
                // recorded; only the provider gets the resolved country.
                var typedTarget = ResolveConnectionTarget(target);
                var isConnecting = await provider.Connect(typedTarget, parameters.Source, isSearch: true);
                // The search is cleared only when the provider reports that it is connecting.
                if (isConnecting)
                {
                    _eventFacade.PublishAndForget(new ClearAndDeactivateSearch(), ct);
                }
            }
        }
    }

    /// <summary>
    /// A SpecialityFastestCity or a FastestCity resolves to its Country; every other target is
    /// returned unchanged.
    /// </summary>
    private static IConnectionTarget ResolveConnectionTarget(IConnectionTarget target)
    {
        return target switch
        {
            SpecialityFastestCity speciality => speciality.Country,
            FastestCity city => city.Country,
            _ => target
        };
    }
}
