/*
 * Downloads the whole dedicated server list with one authorized GET to v1/dedicated-servers
 * through the injected request processor. Failures are logged, and an empty array is handed back
 * when no data arrives.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Servers.Api;

public sealed class DedicatedServerProvider : IDedicatedServerProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly ILogger<DedicatedServerProvider> _logger;

    public DedicatedServerProvider(
        IHttpRequestProcessor httpRequestProcessor,
        ILogger<DedicatedServerProvider> logger)
    {
        _httpRequestProcessor = httpRequestProcessor;
        _logger = logger;
    }

    public async Task<DedicatedServer[]> GetAll(CancellationToken ct)
    {
        var request = HttpRequestCommandFactory.CreateAuthorized(
            "v1/dedicated-servers",
            System.Net.Http.HttpMethod.Get);

        HttpRequestResult<DedicatedServer[]> result =
            await _httpRequestProcessor.Execute<DedicatedServer[]>(request, ct).ConfigureAwait(false);

        // Only failed results that carry an exception are logged here, and the message mentions
        // deserialization for any such failure.
        if (result is not null && !result.IsSuccess && result.Exception is not null)
        {
            _logger.LogError(result.Exception, "Failed to deserialize dedicated servers");
        }

        // A missing payload becomes an empty array, so callers get an empty list rather than null
        // and need no null check.
        if (result.Data is null)
        {
            _logger.LogError(result.Exception, "Failed to download dedicated servers.");
            return [];
        }

        return result.Data;
    }
}
