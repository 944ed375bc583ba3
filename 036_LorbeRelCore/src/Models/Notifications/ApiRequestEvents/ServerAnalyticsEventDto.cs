/*
 * Immutable snapshot of one request's measurements: DNS resolution time, duration, status code,
 * protocol version and URL. The parameterless constructor yields zeros, version 0.0 and a
 * placeholder URL rather than nulls.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class ServerAnalyticsEventDto(
    int dnsResolutionTime,
    int requestDuration,
    int statusCode,
    Version transferProtocol,
    Uri url)
{
    public ServerAnalyticsEventDto() : this(0, 0, 0, new Version(), new Uri("http://undefined"))
    {
    }

    public int DnsResolutionTime { get; } = dnsResolutionTime;

    public int RequestDuration { get; } = requestDuration;

    public int StatusCode { get; } = statusCode;

    public Version TransferProtocol { get; } = transferProtocol;

    public Uri Url { get; } = url;
}
