/*
 * API request event built from explicit timing, status, protocol version and URL values, with the
 * response summary supplied by the caller rather than fixed.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersMessagingBusEvent(
        int dnsResolutionTime,
        int requestDuration,
        int statusCode,
        Version transferProtocol,
        Uri url,
        string responseSummary)
        : base(dnsResolutionTime, requestDuration, statusCode, transferProtocol, url, responseSummary)
    {
    }
}
