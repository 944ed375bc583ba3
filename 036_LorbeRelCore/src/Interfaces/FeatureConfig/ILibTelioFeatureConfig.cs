/*
 * Asynchronously tells whether the LibTelio feature is enabled.
 */
namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface ILibTelioFeatureConfig
{
    Task<bool> IsEnabled(CancellationToken ct = default);
}
