/*
 * Declares a cancellable HTTP request for the connection info of one dedicated server, found by
 * its UUID and sent together with the device UUID and public key.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Servers.Api;

public interface IDedicatedServersClient
{
    Task<HttpRequestResult<GetDedicatedServerInfoResponse>> RequestServerInfoForConnection(
        string serverUuid,
        string deviceUuid,
        string devicePublicKey,
        CancellationToken ct);
}
