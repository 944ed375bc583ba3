/*
 * Holds what a startup view handler needs, supplied once through the constructor: navigation, a
 * typed logger, a dispatcher and a live view of the feature configuration.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.UIServices.Shell.Startup.Internal;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal partial class MainScreenHandler : IStartupViewHandler
{
    private readonly INavigationService _navigationService;
    private readonly ILogger<MainScreenHandler> _log;
    private readonly IDispatcher _dispatcher;
    /// <summary>
    /// An options monitor rather than a snapshot, so reading its CurrentValue reflects
    /// configuration reloads made after construction.
    /// </summary>
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public MainScreenHandler(INavigationService navigationService, ILogger<MainScreenHandler> log, IDispatcher dispatcher, IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _navigationService = navigationService;
        _log = log;
        _dispatcher = dispatcher;
        _featureConfig = featureConfig;
    }
}
