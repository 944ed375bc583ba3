/*
 * Writes one startup log line saying whether the application was launched by the scheduler or by
 * the user, based on the ScheduledStart flag in the initial launch arguments.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using FendaTo.Core.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class ScheduledStartAnalyticsHandler : IAfterStartup
{
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ILogger<ScheduledStartAnalyticsHandler> _logger;

    public ScheduledStartAnalyticsHandler(
        IStartupArgumentsAccessor startupArgumentsAccessor,
        IDeveloperAnalytics developerAnalytics,
        ILogger<ScheduledStartAnalyticsHandler> logger)
    {
        _startupArgumentsAccessor = startupArgumentsAccessor;
        _developerAnalytics = developerAnalytics;
        _logger = logger;
    }

    public async Task OnAfterStartup()
    {
        // This reads the initial launch arguments, not the Arguments property that the startup
        // metrics handler uses for auto-start.
        if (_startupArgumentsAccessor.InitialLaunchArguments.ScheduledStart)
        {
            _logger.LogInformation("Application started by scheduler");
        }
        else
        {
            _logger.LogInformation("Application started by user interaction");
        }

        // Awaiting an already completed task returns at once, so the method finishes synchronously
        // after logging.
        await Task.CompletedTask;
    }
}
