/*
 * Turns server-list and server-recommendation API calls into analytics events on a messaging bus.
 * The attempt methods raise an event that carries an empty ServerAnalyticsEventDto. The result
 * methods first build a dto from the HTTP result's timings, status code, protocol and URL. They
 * then choose a success, user-interrupt or runtime-exception event type and raise it. Each raised
 * event is handed to SafeIgnore with the logger, and no method returns anything to its caller.
 */
using System;
using System.Net;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ApiRequestEvents;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Servers.Api;

public class ServerAnalyticsSender : IServerAnalyticsSender
{
    private readonly ILogger<ServerAnalyticsSender> _logger;
    private readonly IMessagingBus _messagingBus;

    public ServerAnalyticsSender(IMessagingBus messagingBus,
        ILogger<ServerAnalyticsSender> logger)
    {
        _logger = logger;
        _messagingBus = messagingBus;
    }

    /// <summary>
    /// The dto is built before the branch, so every outcome carries the same metrics. A successful
    /// result gives the Success event. A failure whose ErrorType is TaskCanceled is reported as a
    /// user interrupt. Every other failure falls to the RuntimeException event.
    /// </summary>
    public void SendRecommendationsResultAnalytics(HttpRequestResult<Server[]> result)
    {
        var analyticsEventDto = GetAnalyticsEventDtoFromHttpResponse(result);
        ApiRequestEventBase apiEvent;

        if (result.IsSuccess)
        {
            apiEvent = new RequestServersRecommendationsSuccessMessagingBusEvent(analyticsEventDto);
        }
        else if (result != null && !result.IsSuccess && result.ErrorType == ErrorType.TaskCanceled)
        {
            apiEvent = new RequestServersRecommendationsUserInterruptMessagingBusEvent(analyticsEventDto);
        }
        else
        {
            apiEvent = new RequestServersRecommendationsRuntimeExceptionMessagingBusEvent(analyticsEventDto);
        }

        // The value returned by RaiseEvent goes to SafeIgnore along with the logger. This void
        // method does not wait on it.
        _messagingBus.RaiseEvent(apiEvent).SafeIgnore(_logger);
    }

    public void SendRecommendationsAttemptAnalytics()
    {
        _messagingBus.RaiseEvent(new RequestServersRecommendationsAttemptMessagingBusEvent(new ServerAnalyticsEventDto()))
            .SafeIgnore(_logger);
    }

    /// <summary>
    /// This uses the same three-way classification as the recommendations method, with the
    /// server-list event types.
    /// </summary>
    public void SendServersResultAnalytics(HttpRequestResult<ServerStatus[]> result)
    {
        var analyticsEventDto = GetAnalyticsEventDtoFromHttpResponse(result);
        ApiRequestEventBase apiEvent;

        if (result.IsSuccess)
        {
            apiEvent = new RequestServersSuccessMessagingBusEvent(analyticsEventDto);
        }
        else if (result != null && !result.IsSuccess && result.ErrorType == ErrorType.TaskCanceled)
        {
            apiEvent = new RequestServersUserInterruptMessagingBusEvent(analyticsEventDto);
        }
        else
        {
            apiEvent = new RequestServersRuntimeExceptionMessagingBusEvent(analyticsEventDto);
        }

        _messagingBus.RaiseEvent(apiEvent).SafeIgnore(_logger);
    }

    public void SendServersAttemptAnalytics()
    {
        _messagingBus.RaiseEvent(new RequestServersAttemptMessagingBusEvent(new ServerAnalyticsEventDto()))
            .SafeIgnore(_logger);
    }

    private static ServerAnalyticsEventDto GetAnalyticsEventDtoFromHttpResponse<T>(HttpRequestResult<T[]> result) =>
        new(result.Properties.DnsResolveData.ResolveTime.TotalMilisecondsRounded(),
            result.Properties.HttpRequestDuration.TotalMilisecondsRounded(),
            (int)(result.StatusCode ?? 0),
            result.Properties.TransferProtocol ?? new Version(),
            result.Properties.UsedUrl != null ? new Uri(result.Properties.UsedUrl) : new Uri("http://undefined"));
}
