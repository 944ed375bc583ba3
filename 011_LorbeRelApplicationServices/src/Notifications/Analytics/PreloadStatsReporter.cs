/*
 * On each service status change, fetches library preloading stats through a pipe caller and sends
 * them as a developer analytics event. The caller is obtained once from pipe discovery in the
 * constructor. Stats that are empty or whitespace are dropped. Any exception is logged instead of
 * propagating, so the status-change task does not fault from this work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using FendaTo.Core.Interfaces;
using Melranex.Communication.Ipc.Discovery;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.ServiceProxy.Preloader;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class PreloadStatsReporter : IOnServiceStatusChange
{
    private readonly ILogger<PreloadStatsReporter> _logger;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IPipeCaller<ILibraryPreloaderGrpc> _libraryPreloaderGrpc;

    public PreloadStatsReporter(ILogger<PreloadStatsReporter> logger, IPipeDiscovery pipeDiscovery, IDeveloperAnalytics developerAnalytics)
    {
        _logger = logger;
        _developerAnalytics = developerAnalytics;
        _libraryPreloaderGrpc = pipeDiscovery.GetCaller<ILibraryPreloaderGrpc>();
    }

    /// <summary>
    /// The status arguments and the cancellation token are not used. Every status change triggers
    /// the same fetch, which runs with CancellationToken.None.
    /// </summary>
    public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken cancellationToken)
        => SendPreloaderStats();

    private async Task SendPreloaderStats()
    {
        try
        {
            var stats = await _libraryPreloaderGrpc.InvokeFirstOrDefault(
                async c => await c.GetPreloadingStats(),
                string.Empty,
                CancellationToken.None);
            // Catches a null, empty or whitespace-only result, so only non-blank stats are sent.
            if (string.IsNullOrWhiteSpace(stats))
            {
                return;
            }

            // The raw stats string is sent as the event text at Information level.
            _developerAnalytics.SendDeveloperAnalyticsEvent(stats, LogLevel.Information);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to report library pre-loading stats to analytics");
        }
    }
}
