/*
 * Pairs a URL and its id with a filter state and an offset-aware timestamp.
 */
using System;

namespace ThreatProtection.Contracts.Ipc.Models;

public struct UrlInfoDto
{
    public int UrlId { get; set; }
    public string Url { get; set; }
    public FilterStateDto FilterState { get; set; }
    public DateTimeOffset Timestamp { get; set; }
}
