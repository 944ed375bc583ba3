/*
 * Contract for syncing configuration and for reading a feature's typed value, with a default the
 * caller supplies.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Interfaces
{
    public interface IFeatureConfigProvider
    {
        Task SynchronizeFeatureConfig(CancellationToken ct);
        Task<T> GetValue<T>(string feature, CancellationToken ct, T defaultValue);
    }
}
