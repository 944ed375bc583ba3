/*
 * Fills a caller-supplied ServerConnectRelatedInfo with the connection details for one dedicated
 * server. Fill gets the device public key and UUID, then requests server info from the API through
 * a shared retry policy. Each failed step logs, shows the could-not-connect notification and sends
 * an analytics event before throwing. The target object is written only after a successful
 * response.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Infrastructure.DedicatedServers.Mappers;
using LorbeRel.Infrastructure.Servers.Api;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using LorbeRel.Infrastructure.Servers.DedicatedServers.Exceptions;
using Polly;
using Polly.Retry;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Infrastructure.DedicatedServers;

public class DedicatedServerServerConnectRelatedInfoFiller :
    IDedicatedServerServerConnectRelatedInfoFiller
{
    /// <summary>
    /// Prefix for analytics keys; the HTTP failure branch appends suffixes to it to form two
    /// separate keys.
    /// </summary>
    private const string FailedConnectionAnalyticsKey = "FailedConnectionToDedicatedServer";

    private readonly ILogger<DedicatedServerServerConnectRelatedInfoFiller> _logger;
    private readonly IDedicatedServersClient _dedicatedServersClient;
    private readonly IConnectionNotificationsHelper _notificationHelper;
    private readonly IDedicatedServerDeviceRegistrar _deviceRegistrar;
    private readonly IDeviceIdentityProvider _deviceIdentity;
    private readonly IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// Static, so every instance shares one policy. It retries only failed results with no status
    /// code, meaning no HTTP response arrived; a failure with a code such as 404 comes back at
    /// once. Retries wait two seconds and never give up, so only cancelling the token passed to
    /// ExecuteAsync ends the loop.
    /// </summary>
    private static readonly AsyncRetryPolicy<HttpRequestResult<GetDedicatedServerInfoResponse>> _retryWhenApiNotReachedPolicy =
                Policy<HttpRequestResult<GetDedicatedServerInfoResponse>>
            .HandleResult(result => !result.IsSuccess &&
                                  !result.StatusCode.HasValue)
            .WaitAndRetryForeverAsync((_) => TimeSpan.FromSeconds(2));

    public DedicatedServerServerConnectRelatedInfoFiller(
        ILogger<DedicatedServerServerConnectRelatedInfoFiller> logger,
        IDedicatedServersClient dedicatedServersClient,
        IConnectionNotificationsHelper notificationHelper,
        IDedicatedServerDeviceRegistrar deviceRegistrar,
        IDeviceIdentityProvider deviceIdentity,
        IDeveloperAnalytics developerAnalytics)
    {
        _logger = logger;
        _dedicatedServersClient = dedicatedServersClient;
        _notificationHelper = notificationHelper;
        _deviceRegistrar = deviceRegistrar;
        _deviceIdentity = deviceIdentity;
        _developerAnalytics = developerAnalytics;
    }

    public async Task Fill(ServerConnectRelatedInfo serverInfo, string dedicatedServerUuid, CancellationToken ct)
    {
        try
        {
            // This call may trigger device key generation when no key exists yet; null or
            // whitespace is treated as missing.
            var devicePublicKey = await _deviceIdentity.GetPublicKey(ct).ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(devicePublicKey))
            {
                _logger.LogError("Couldn't connect to dedicated server, couldn't get device public key. ");
                _notificationHelper.ShowNotificationForCouldNotConnect();
                _developerAnalytics.SendDeveloperAnalyticsEvent(
                new Dictionary<string, object>
                    {
                        { FailedConnectionAnalyticsKey, "NoDevicePublicKey" }
                    },
                null);
                throw new DedicatedServerConnectRelatedInfoException("Couldn't connect to dedicated server, couldn't get device public key. ");
            }

            // GetDeviceUuid may yield null; the null-conditional ToString keeps it null, so the
            // whitespace check below catches it.
            var deviceUuid = (await _deviceRegistrar.GetDeviceUuid(ct).ConfigureAwait(false))?.ToString();
            if (string.IsNullOrWhiteSpace(deviceUuid))
            {
                _logger.LogError("Couldn't connect to dedicated server, couldn't get device Uuid. ");
                _notificationHelper.ShowNotificationForCouldNotConnect();
                _developerAnalytics.SendDeveloperAnalyticsEvent(
                new Dictionary<string, object>
                    {
                        { FailedConnectionAnalyticsKey, "NoDeviceUuid" }
                    },
                null);
                throw new DedicatedServerConnectRelatedInfoException("Couldn't connect to dedicated server, couldn't get device Uuid. ");
            }

            // Polly passes ct through as retryCt, so cancelling it stops both a pending request
            // and the two-second wait.
            var response =
                await _retryWhenApiNotReachedPolicy
                    .ExecuteAsync(retryCt =>
                        _dedicatedServersClient.RequestServerInfoForConnection(
                            dedicatedServerUuid,
                            deviceUuid,
                            devicePublicKey,
                            retryCt), ct)
                    .ConfigureAwait(false);

            // Any failure reaching here carried a status code, since failures without one are
            // retried; ErrorResponse may be null, so its code is read with null-conditionals and
            // analytics get empty strings instead of null.
            if (!response.IsSuccess)
            {
                _logger.LogWarning(
                    "Couldn't connect to dedicated server, connect request failed with status code {statusCode} and error code {errorCode}.",
                    response.StatusCode, response.ErrorResponse?.Code);
                _notificationHelper.ShowNotificationForCouldNotConnect(response);
                _developerAnalytics.SendDeveloperAnalyticsEvent(
                new Dictionary<string, object>
                    {
                        { FailedConnectionAnalyticsKey + "ServerInfoResponseHttpCode", response.StatusCode?.ToString() ?? "" },
                        { FailedConnectionAnalyticsKey + "ServerErrorCode", response.ErrorResponse?.Code.ToString() ?? "" }
                    },
                null);
                throw new DedicatedServerConnectRelatedInfoException("Couldn't connect to dedicated server, connect request failed with status code {statusCode} and error code {errorCode}.");
            }

            // The credentials list holds exactly one entry built from the server public key, which
            // is also kept on its own.
            serverInfo.VpnCredentials = [VpnCredentialsMapper.MapForDedicatedServer(response.Data.ServerPublicKey)];
            serverInfo.PublicKey = response.Data.ServerPublicKey;
        }
        catch (Exception ex)
        {
            // Catches everything, including the exceptions thrown by the checks above and
            // cancellation, logs it and throws a new exception with a fixed message, so callers
            // see one exception type.
            _logger.LogError(ex, "Dedicated server connection information couldn't be filled.");
            throw new DedicatedServerConnectRelatedInfoException("Dedicated server connection information couldn't be filled.");
        }
    }
}
