/*
 * Value-type record of one referrer: its name, id, filter state, blocked and allowed counts, a
 * separate block statistic and a timestamp with offset.
 */
using System;

namespace ThreatProtection.Contracts.Ipc.Models;

public struct ReferrerDto
{
    public string ReferrerName { get; set; }
    public int ReferrerId { get; set; }
    public FilterStateDto FilterState { get; set; }
    public int BlockedCount { get; set; }
    public int AllowedCount { get; set; }
    public int StatsBlockCount { get; set; }
    public DateTimeOffset Timestamp { get; set; }
}
