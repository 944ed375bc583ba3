using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using LorbeRel.Application.ViewModels.Dashboard;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

/// <summary>
/// Startup step before the main screen: with the V3 dashboard on, the dashboard tab becomes the
/// tab the main screen opens on; otherwise the main screen keeps its own default (the map).
/// </summary>
internal class DefaultTabSelector : IStartupViewHandler
{
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILogger<DefaultTabSelector> _log;

    public DefaultTabSelector(IEventFacade eventFacade, IOptionsMonitor<LorbeRelFeatureConfig> featureConfig, ILogger<DefaultTabSelector> log)
    {
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        _log = log;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _log.LogInformation("Starting Executing {name}", GetType().Name);

        if (_featureConfig.CurrentValue.IsDashboardV3Enabled)
        {
            await _eventFacade.PublishAsync(new SetDefaultTabRequest(typeof(DashboardContainerViewModel)), cancellationToken);
        }

        _log.LogInformation("Finished Executing {name}", GetType().Name);
        return true;
    }
}
