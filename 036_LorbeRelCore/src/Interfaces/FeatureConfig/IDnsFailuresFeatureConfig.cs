/*
 * Asynchronously tells whether DNS failure tracking is turned on.
 */
namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IDnsFailuresFeatureConfig
{
    Task<bool> IsDnsFailuresTrackingEnabled(CancellationToken ct = default);
}
