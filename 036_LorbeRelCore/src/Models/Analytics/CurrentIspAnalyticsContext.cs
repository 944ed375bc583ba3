/*
 * Value-type ISP pair whose empty () constructor lets new() run the empty-string initializers,
 * while default(...) still leaves both strings null.
 */
#nullable enable
namespace LorbeRel.Core.Models.Analytics;

public record struct CurrentIspAnalyticsContext()
{
    public string CurrentStateIsp { get; set; } = string.Empty;
    public string CurrentStateIspAsn { get; set; } = string.Empty;
}
