using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

/// <summary>
/// How a request went on the wire.
/// </summary>
public sealed class HttpRequestProperties
{
    public DnsResolveData DnsResolveData { get; init; } = new();

    public TimeSpan HttpRequestDuration { get; init; }

    public Version? TransferProtocol { get; init; }

    public string UsedUrl { get; init; } = string.Empty;
}
