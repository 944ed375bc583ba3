/*
 * Contract for refreshing cached feature configuration and for reading the current parsed
 * FeatureConfigs, both cancellable.
 */
using FeatureConfig.Core.Model;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Interfaces
{
    public interface IFeatureConfigCacheProvider
    {
        Task SynchronizeFeatureConfig(CancellationToken ct);
        Task<FeatureConfigs> GetConfig(CancellationToken ct);
    }
}
