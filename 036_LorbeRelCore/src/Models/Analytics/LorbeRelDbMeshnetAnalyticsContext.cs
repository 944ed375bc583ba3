/*
 * Record with a single meshnet flag, so two instances compare equal whenever their flags match.
 */
#nullable enable
namespace LorbeRel.Core.Models.Analytics;

public record LorbeRelDbMeshnetAnalyticsContext
{
    public bool CurrentStateMeshnetEnabled { get; set; }
}
