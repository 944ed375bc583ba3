/*
 * Startup view handler that picks the main-view route. It is also an event handler that records
 * when the app has just been launched for the first time. The AppFirstLaunched event sets a flag
 * that Execute reads once and then clears, so only the next Execute after that event can open the
 * meshnet tab.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal class MainNavigationHandler : IStartupViewHandler, IEventHandler<AppFirstLaunched>
{
    private readonly ILogger<MainNavigationHandler> _log;
    private readonly IDispatcher _dispatcher;
    private readonly IAffiliatesRepository _affiliatesRepository;
    private readonly INavigator _navigator;
    /// <summary>
    /// Set only by Handle and cleared at the end of every Execute. If the event arrives after
    /// Execute has run, it affects only a later Execute.
    /// </summary>
    private bool _isAppFirstLaunched;

    public MainNavigationHandler(
        IDispatcher dispatcher,
        IAffiliatesRepository affiliatesRepository,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        INavigator navigator,
        ILogger<MainNavigationHandler> log)
    {
        _dispatcher = dispatcher;
        _affiliatesRepository = affiliatesRepository;
        _navigator = navigator;
        _log = log;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _log.LogInformation("Starting Executing {name}", GetType().Name);

        // Both conditions must hold: a meshnet build on first launch opens the main view with the
        // meshnet tab. Every other case gets the plain main route.
        if (_affiliatesRepository.IsMeshnetBuild && _isAppFirstLaunched)
        {
            await _dispatcher.InvokeAsync(() => _navigator.Navigate("/Main?defaultTab=meshnet", cancellationToken));
        }
        else
        {
            await _dispatcher.InvokeAsync(() => _navigator.NavigateToMain(cancellationToken));
        }

        _isAppFirstLaunched = false;
        _log.LogInformation("Finished Executing {name}", GetType().Name);

        return true;
    }

    public Task Handle(AppFirstLaunched message, CancellationToken token)
    {
        _isAppFirstLaunched = true;
        return Task.CompletedTask;
    }
}
