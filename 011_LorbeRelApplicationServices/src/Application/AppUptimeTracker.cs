/*
 * Logs a start message and publishes an "app_start" analytics event when OnAfterStartup is called,
 * as one of the IAfterStartup hooks.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Application;

public class AppUptimeTracker : IAfterStartup
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<AppUptimeTracker> _logger;

    public AppUptimeTracker(
        IEventFacade eventFacade,
        ILogger<AppUptimeTracker> logger)
    {
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public async Task OnAfterStartup()
    {
        ReportAppStart();
        // All the work above is synchronous; awaiting a completed task only gives the async method
        // something to await.
        await Task.CompletedTask;
    }

    private void ReportAppStart()
    {
        _logger.LogInformation("Application is starting.");
        // The publish result is not awaited here; it goes to SafeIgnore together with the logger.
        _eventFacade
            .Publish(new AnalyticsEvent(
                UIAnalyticItemType.TabOrScreenShown,
                "app_start", "", null))
            .SafeIgnore(_logger);
    }
}
