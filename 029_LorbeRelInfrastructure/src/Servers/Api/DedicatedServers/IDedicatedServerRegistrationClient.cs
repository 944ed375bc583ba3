/*
 * Declares cancellable HTTP calls that either register a device from a public key and hardware id
 * or update the public key of a known device UUID. Both calls return a RegisterDeviceResponse
 * wrapped in HttpRequestResult.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers;

public interface IDedicatedServerRegistrationClient
{
    Task<HttpRequestResult<RegisterDeviceResponse>> RegisterDevice(string publicKey, string hardwareId, CancellationToken ct);

    Task<HttpRequestResult<RegisterDeviceResponse>> UpdateDevice(Guid deviceUuid, string publicKey, CancellationToken ct);
}
