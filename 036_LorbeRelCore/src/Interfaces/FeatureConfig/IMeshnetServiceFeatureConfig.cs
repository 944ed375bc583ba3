/*
 * Holds a single async flag telling whether Meshnet is enabled, separate from
 * IMeshnetFeatureConfig.IsEnabled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IMeshnetServiceFeatureConfig
{
    Task<bool> IsMeshnetEnabled(CancellationToken ct = default);
}
