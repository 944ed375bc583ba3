/*
 * Asks the API for connection details of one dedicated server. It POSTs this device's identifier
 * and public key to v1/dedicated-servers/{serverUuid}/connect. The raw HTTP result is returned, so
 * callers inspect success, data and error themselves.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Requests;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Servers.Api;

public class DedicatedServersClient : IDedicatedServersClient
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public DedicatedServersClient(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<HttpRequestResult<GetDedicatedServerInfoResponse>> RequestServerInfoForConnection(
        string serverUuid,
        string deviceUuid,
        string devicePublicKey,
        CancellationToken ct)
    {
        // Only serverUuid is added with the extra true flag; the fixed connect segment is appended
        // after it, ending the path.
        var uri = new ResourceUriBuilder("v1/dedicated-servers")
            .AddSegment(serverUuid, true)
            .AddSegment("connect")
            .Build();

        // The request is authorized, and its body is a GetDedicatedServerInfoRequest holding
        // deviceUuid and devicePublicKey.
        var request = HttpRequestCommandFactory.CreateAuthorized(uri, HttpMethod.Post)
            .WithErrorResponse()
            .WithObjectBody(new GetDedicatedServerInfoRequest(deviceUuid, devicePublicKey));

        return await _httpRequestProcessor.Execute<GetDedicatedServerInfoResponse>(request, ct).ConfigureAwait(false);
    }
}
