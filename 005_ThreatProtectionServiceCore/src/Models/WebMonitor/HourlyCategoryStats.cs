namespace ThreatProtectionService.Core.Models.WebMonitor;

/// <summary>
/// Holds daily stats per blockable category, per hour
/// </summary>
public record HourlyCategoryStats
{
    /// <summary>
    /// Date started recording for <see cref="CategoryCounts"/> hour
    /// </summary>
    public long UnixTimestampUtc { get; init; }

    /// <summary>
    /// Blocable categories and their detections
    /// </summary>
    public Dictionary<uint, uint> CategoryCounts { get; init; } = new();
}
