/*
 * Supplies the connection flow dump attached to crash reports by querying it from a pub/sub query
 * source. The query runs only when the shared feature config enables additional connection
 * analytics reporting. Callers get an empty array rather than null when reporting is off or the
 * query returns nothing.
 */
namespace LorbeRel.Infrastructure.CrashReporting;

using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using ConnectionFlowContextResponse = BrareVan.LorbeRel.LegacyConnection.Contracts.Responses.ConnectionContextResponse;
using LorbeRel.Core.Interfaces.FeatureConfig;

public class ConnectionContextProvider(
    ISharedFeatureConfig sharedFeatureConfig,
    IQuerySource querySource,
    ILogger<ConnectionContextProvider> logger) : IConnectionContextProvider
{
    private readonly ISharedFeatureConfig _sharedFeatureConfig = sharedFeatureConfig;
    private readonly IQuerySource _querySource = querySource;
    private readonly ILogger<ConnectionContextProvider> _logger = logger;

    public async Task<ConnectionFlowContextResponse[]> GetConnectionFlowDump(CancellationToken ct = default)
    {
        // This check comes first, so no query is sent while the feature is disabled.
        if (!await _sharedFeatureConfig.IsAdditionalConnectionAnalyticsReportingEnabled(ct).ConfigureAwait(false))
        {
            return [];
        }

        var result = await _querySource
            .Query<ConnectionFlowContextDumpRequest, ConnectionFlowContextResponse[]?>(
                default,
                err => err.LastException,
                ct)
            .ConfigureAwait(false);

        // A null response is logged as a warning and replaced by an empty array.
        if (result is null)
        {
            _logger.LogWarning("Unable to fetch connection contexts for reporting");
            return [];
        }

        return result;
    }
}
