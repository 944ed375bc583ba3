/*
 * API request event with the same explicit-value shape as the servers event, but its summary text
 * is fixed, so callers pass no summary.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersRecommendationsMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersRecommendationsMessagingBusEvent(
        int dnsResolutionTime,
        int requestDuration,
        int statusCode,
        Version transferProtocol,
        Uri url)
        : base(dnsResolutionTime, requestDuration, statusCode, transferProtocol, url, "Requested server loads with limit")
    {
    }
}
