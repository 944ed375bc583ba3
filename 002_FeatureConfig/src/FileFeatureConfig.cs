using FeatureConfig.Abstractions;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Helpers;
using FeatureConfig.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig
{
    /// <summary>
    /// One config file as the app reads it: values come from the last valid config, and the
    /// environment they are matched against can switch channel at run time.
    /// </summary>
    internal sealed class FileFeatureConfig : IFeatureConfig, IDisposable
    {
        private readonly string _name;
        private readonly IFeatureConfigProvider _provider;
        private readonly AppEnvironment _environment;
        private readonly ILogger _logger;
        private Timer _refreshTimer;

        public FileFeatureConfig(string name, IFeatureConfigProvider provider, AppEnvironment environment, ILogger logger)
        {
            _name = name;
            _provider = provider;
            _environment = environment;
            _logger = logger;
        }

        public Task Synchronize(CancellationToken ct = default) => _provider.SynchronizeFeatureConfig(ct);

        public Task<T> GetValue<T>(string feature, CancellationToken ct, T defaultValue)
            => _provider.GetValue(feature, ct, defaultValue);

        public void UpdateChannel(string channel)
        {
            _environment.Channel = ToChannel(channel);
            _logger.LogInformation("Feature config {Name} now matches channel {Channel}", _name, _environment.Channel);
        }

        /// <summary>
        /// A later call replaces the earlier schedule.
        /// </summary>
        public void StartPeriodicRefresh(TimeSpan interval)
        {
            _refreshTimer?.Dispose();
            _refreshTimer = new Timer(_ => _ = Synchronize(), null, interval, interval);
        }

        public void Dispose() => _refreshTimer?.Dispose();

        /// <summary>
        /// A channel name the configs do not know matches only settings without a channel filter.
        /// </summary>
        internal static ChannelType ToChannel(string channel)
            => string.IsNullOrEmpty(channel) ? ChannelType.NotSupported : channel.GetEnumValueByDescription<ChannelType>();
    }
}
