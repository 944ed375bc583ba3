/*
 * Declares a feature configuration contract: synchronize, read typed values with a fallback,
 * switch channel and refresh periodically.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Abstractions
{
    public interface IFeatureConfig
    {
        Task Synchronize(CancellationToken ct = default);
        /// <summary>
        /// Unlike Synchronize, the token has no default here, so callers must pass one before the
        /// fallback value.
        /// </summary>
        Task<T> GetValue<T>(string feature, CancellationToken ct, T defaultValue);
        void UpdateChannel(string channel);
        void StartPeriodicRefresh(TimeSpan interval);
    }
}
