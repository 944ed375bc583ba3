/*
 * Message types for a blocked-DNS-request listener: start with DNS addresses, stop, and a running
 * query, plus a status value and an hourly blocked-count record.
 */
using System;

namespace LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;

public sealed class TpLiteBlockedDnsRequestTracing
{
    public readonly record struct StartListener(string[] DnsAddresses);
    public readonly record struct StopListener;
    public readonly record struct IsListenerRunning;
}

public readonly record struct TpLiteBlockedDnsRequestListenerStatus(bool IsRunning);

public readonly record struct TpLiteStatisticsHourlyCounter(DateTime Timestamp, int AdsAndTrackersBlocked, int MaliciousWebsitesBlocked);
