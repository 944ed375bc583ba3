/*
 * Registers a device with the dedicated-servers devices endpoint and later updates it, both
 * through the injected request processor. Each method builds a request body, wraps it in an
 * authorized command that expects an error response, and returns the processor's typed result.
 * Both calls read the reply as a RegisterDeviceResponse. The fixed platform strings below fill
 * fields of the body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Requests;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers;

public sealed class DedicatedServerRegistrationClient : IDedicatedServerRegistrationClient
{
    /// <summary>
    /// These fixed values are sent on every registration, and Name is also sent on every update.
    /// </summary>
    private const string Os = "Windows";
    private const string Type = "pc";
    private const string Name = "Windows PC";

    private readonly IHttpRequestProcessor _httpProcessor;

    public DedicatedServerRegistrationClient(IHttpRequestProcessor httpProcessor)
    {
        _httpProcessor = httpProcessor;
    }

    public async Task<HttpRequestResult<RegisterDeviceResponse>> RegisterDevice(string publicKey, string hardwareId, CancellationToken ct)
    {
        // The argument order differs from the method's parameters: hardwareId comes before
        // publicKey here.
        var request = new RegisterDeviceRequest(hardwareId, publicKey, Os, Type, Name);

        // POST to the collection path; unlike the update, this command also passes
        // HttpStatusCode.Conflict to WithParseOnError.
        var command = HttpRequestCommandFactory.CreateAuthorized("v1/dedicated-servers/devices", HttpMethod.Post)
            .WithObjectBody(request)
            .WithErrorResponse()
            .WithParseOnError(HttpStatusCode.Conflict);

        return await _httpProcessor.Execute<RegisterDeviceResponse>(command, ct).ConfigureAwait(false);
    }

    public async Task<HttpRequestResult<RegisterDeviceResponse>> UpdateDevice(Guid deviceUuid, string publicKey, CancellationToken ct)
    {
        var request = new UpdateDeviceRequest(publicKey, Name);

        // PATCH targets one device by appending its UUID as a path segment; only the public key
        // and the fixed name go in the body.
        var command = HttpRequestCommandFactory.CreateAuthorized(
                new BrareVan.LorbeRel.Infrastructure.Http.Models.Request.ResourceUriBuilder("v1/dedicated-servers/devices")
                    .AddSegment(deviceUuid.ToString(), true)
                    .Build(),
                HttpMethod.Patch)
            .WithObjectBody(request)
            .WithErrorResponse();

        return await _httpProcessor.Execute<RegisterDeviceResponse>(command, ct).ConfigureAwait(false);
    }
}
