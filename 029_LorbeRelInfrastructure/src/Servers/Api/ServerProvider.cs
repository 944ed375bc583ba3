using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using LorbeRel.Core.Interfaces.Servers.Api;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;

namespace LorbeRel.Infrastructure.Servers.Api;

/// <summary>
/// The server endpoints of the API over the shared HTTP request processor, as
/// DedicatedServerProvider does for dedicated servers. A failed request throws
/// HttpRequestException (with the request's exception inside), so callers can fall back to the
/// cached list.
/// </summary>
public sealed class ServerProvider : IServerProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public ServerProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    /// <summary>
    /// With no protocol in the request the protocol is left to the server side.
    /// </summary>
    public async Task<ApiRecommendedServers> Recommended(RecommendedServerDto recommendedServer, CancellationToken token)
    {
        var query = new ServerQueryBuilder()
            .WithLimit(recommendedServer.ServerAmount)
            .BuildRecommendationsQuery(recommendedServer, recommendedServer.Protocol == null);
        var servers = await Get<Server[]>(WithQuery("v1/servers/recommendations", query.Parameters), token).ConfigureAwait(false);

        return new ApiRecommendedServers
        {
            ServerList = servers ?? [],
            RecommendationId = Guid.NewGuid()
        };
    }

    /// <summary>
    /// A server the API no longer lists has the Unknown status.
    /// </summary>
    public async Task<ServerStatus> GetServerStatus(int serverId, CancellationToken token)
    {
        var statuses = await Get<ServerStatus[]>(
            $"v1/servers?fields[servers.status]&limit=1&filters[servers.id]={serverId}", token).ConfigureAwait(false);
        return statuses?.FirstOrDefault() ?? new ServerStatus { Status = Status.Unknown };
    }

    public async Task<ServerListPayload> GetServerList(CancellationToken token, int limit)
    {
        var payload = await Get<ServerListPayload>($"v2/servers?limit={limit}", token).ConfigureAwait(false);
        return payload ?? throw new HttpRequestException("The server list response was empty.");
    }

    public async Task<Server> GetServerById(int id, CancellationToken token = default(CancellationToken))
    {
        var servers = await Get<Server[]>($"v1/servers?limit=1&filters[servers.id]={id}", token).ConfigureAwait(false);
        return servers?.FirstOrDefault();
    }

    private async Task<T> Get<T>(string path, CancellationToken token)
    {
        var request = HttpRequestCommandFactory.CreateAuthorized(path, HttpMethod.Get);
        var result = await _httpRequestProcessor.Execute<T>(request, token).ConfigureAwait(false);
        if (result is null || !result.IsSuccess)
        {
            throw new HttpRequestException($"Request to {path.Split('?')[0]} failed.", result?.Exception);
        }

        return result.Data;
    }

    private static string WithQuery(string path, IEnumerable<QueryParameter> parameters)
    {
        var query = string.Join("&", parameters.Select(p => $"{p.Name}={Uri.EscapeDataString(p.Value)}"));
        return query.Length == 0 ? path : $"{path}?{query}";
    }
}
