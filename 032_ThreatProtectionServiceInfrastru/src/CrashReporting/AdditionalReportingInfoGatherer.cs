/*
 * Builds the extra key/value data attached to a crash report. It collects the process
 * architecture, process and OS uptime from the health statistics provider, the current stack
 * trace, and the in-process memory log cache joined into one string. It also requests logs from
 * the app over a pipe query. Only the app log fetch is awaited and governed by the cancellation
 * token. A query failure or a cancellation of that token yields an empty string, so the report is
 * still produced.
 */
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using System.Runtime.InteropServices;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public class AdditionalReportingInfoGatherer : IAdditionalReportingInfoGatherer
{
    private readonly IHealthStatisticsProvider _healthStatisticsProvider;
    private readonly IQuerySource _querySource;
    private readonly ILogger<AdditionalReportingInfoGatherer> _logger;

    public AdditionalReportingInfoGatherer(
        IHealthStatisticsProvider healthStatisticsProvider,
        IQuerySource querySource,
        ILogger<AdditionalReportingInfoGatherer> logger)
    {
        _healthStatisticsProvider = healthStatisticsProvider;
        _querySource = querySource;
        _logger = logger;
    }

    /// <summary>
    /// Entries are evaluated in order, so every synchronous value is captured before the app log
    /// query is awaited.
    /// </summary>
    public async Task<Dictionary<string, object>> Gather(CancellationToken appLogsCancellation) => new()
    {
        {"Architecture", RuntimeInformation.ProcessArchitecture.ToString()},
        {"ProcessUptimeInMinutes", _healthStatisticsProvider.ProcessUptimeInMinutes()},
        {"OsUptimeInMinutes", _healthStatisticsProvider.OsUptimeInMinutes(Environment.TickCount)},
        {"LocalStackTrace", Environment.StackTrace},
        {"TpServiceLogs", string.Join(string.Empty, MemoryLogCache.GetAll())},
        {"AppLogs", await GetAppLogs(appLogsCancellation)},
    };

    private async Task<string> GetAppLogs(CancellationToken ct)
    {
        try
        {
            // WaitAsync(ct) bounds the wait even if the query itself does not observe the token;
            // when the token fires, an OperationCanceledException is thrown and caught below.
            var result = await _querySource.Query<GetAppLogs, string>(
                query: new GetAppLogs(),
                toException: AppLogsQueryException.FromPipeError,
                ct: ct)
                .WaitAsync(ct);

            // A null response becomes an empty string, so the dictionary value is never null.
            return string.IsNullOrEmpty(result) ? string.Empty : result;
        }
        catch (AppLogsQueryException ex)
        {
            _logger.LogWarning(ex, "Failed to fetch logs from the app");
            return string.Empty;
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // The filter on ct means only cancellation of this token is swallowed; a cancellation
            // coming from another source propagates to the caller.
            _logger.LogWarning("App logs were not fetched in time, reporting without them");
            return string.Empty;
        }
    }
}
