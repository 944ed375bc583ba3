/*
 * JSON shape of referrer details using snake_case names. Category arrays are null when absent from
 * the JSON, and the filter state stays a raw integer.
 */
using System.Text.Json.Serialization;

namespace ThreatProtectionService.Core.Models.WebMonitor;

public class LibRefererDetails
{
    [JsonPropertyName("referer")]
    public string Referer { get; set; }

    [JsonPropertyName("disabled_categories")]
    public int[]? DisabledCategories { get; set; }

    [JsonPropertyName("detected_categories")]
    public int[]? DetectedCategories { get; set; }

    [JsonPropertyName("filter_state")]
    public int FilterState { get; set; }

    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }
}
