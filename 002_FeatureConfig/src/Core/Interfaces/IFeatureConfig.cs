using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Core.Interfaces
{
    public interface IFeatureConfig
    {
        Task Synchronize(CancellationToken ct);
        /// <summary>
        /// Unlike most async signatures, defaultValue follows the token; it is the fallback value.
        /// </summary>
        Task<T> GetValue<T>(string feature, CancellationToken ct, T defaultValue);
        void UpdateChannel(string channel);
    }
}
