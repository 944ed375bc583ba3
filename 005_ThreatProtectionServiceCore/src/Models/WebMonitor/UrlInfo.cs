/*
 * One detected URL with its id, filter state and time. DisabledCategories starts as an empty
 * array, not null, and Url is required when the object is created.
 */
using ThreatProtectionService.Core.Models.WebProtection;

namespace ThreatProtectionService.Core.Models.WebMonitor;

public class UrlInfo
{
    public int             UrlId              { get; set; }
    public required string        Url                { get; init; }
    public ReferrerFilterState FilterState        { get; set; }
    public DateTimeOffset  Timestamp { get; set; }
    public int[]           DisabledCategories { get; set; } = Array.Empty<int>();
}
