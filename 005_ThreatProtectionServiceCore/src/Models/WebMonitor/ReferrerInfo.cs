/*
 * Groups the URLs found under one category name. Category must be set when the object is created.
 */
namespace ThreatProtectionService.Core.Models.WebMonitor;

public class ReferrerInfo
{
    public required string Category { get; init; }
    public List<UrlInfo> Urls      { get; set; }          = new();
    public LibRefererDetails RefererDetails { get; set; } = new();
}
