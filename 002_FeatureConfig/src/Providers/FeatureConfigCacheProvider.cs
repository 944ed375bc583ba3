using FeatureConfig.Abstractions;
using FeatureConfig.Core.Mappers;
using FeatureConfig.Core.Model;
using FeatureConfig.Exceptions;
using FeatureConfig.Helpers;
using FeatureConfig.Interfaces;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Providers
{
    /// <summary>
    /// Holds the last config that passed validation. A refresh compares the published hash with the
    /// held one and downloads the JSON only when they differ; JSON that fails validation is dropped
    /// and the held config stays in use. Accepted JSON goes to the repository, which seeds the
    /// config after a restart.
    /// </summary>
    internal class FeatureConfigCacheProvider : IFeatureConfigCacheProvider
    {
        private readonly IJsonProvider _jsonProvider;
        private readonly IJsonRepository _repository;
        private readonly ILogger _logger;
        private readonly ConfigSettings _settings;
        private readonly string _jsonId;
        private readonly Core.Interfaces.ICustomValidator _customValidator;
        private readonly IFeatureConfigLifetimeEventsReporter _lifetimeEventsReporter;
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        private FeatureConfigs _config;
        private string _hash;
        private bool _storedConfigRead;
        private DateTime _lastSynchronization = DateTime.MinValue;

        public FeatureConfigCacheProvider(IJsonProvider jsonProvider, IJsonRepository repository, ILogger logger,
            ConfigSettings settings, string jsonId, Core.Interfaces.ICustomValidator customValidator = null,
            IFeatureConfigLifetimeEventsReporter lifetimeEventsReporter = null)
        {
            _jsonProvider = jsonProvider;
            _repository = repository;
            _logger = logger;
            _settings = settings;
            _jsonId = jsonId;
            _customValidator = customValidator;
            _lifetimeEventsReporter = lifetimeEventsReporter;
        }

        public async Task SynchronizeFeatureConfig(CancellationToken ct)
        {
            await _lock.WaitAsync(ct);
            try
            {
                ReadStoredConfig();
                // Set before the download, so an unreachable server is tried once per refresh
                // interval rather than on every read.
                _lastSynchronization = DateTime.UtcNow;

                var hash = await _jsonProvider.GetHash(_jsonId, ct);
                if (_config != null && hash != null && hash == _hash)
                {
                    _lifetimeEventsReporter?.UpdateNotFound(_jsonId, hash);
                    return;
                }

                var json = await _jsonProvider.GetJson(_jsonId, ct);
                _config = Validate(json);
                _hash = hash;
                _repository?.Store(json, _jsonId);
                _lifetimeEventsReporter?.UpdateFound(_jsonId, hash);
                _logger?.Info($"Config [{_jsonId}] updated");
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Refreshes first when nothing is held yet or the refresh interval has passed; a failed
        /// refresh is logged and the held config returned.
        /// </summary>
        public async Task<FeatureConfigs> GetConfig(CancellationToken ct)
        {
            if (_config == null || DateTime.UtcNow - _lastSynchronization >= (_settings?.RefreshTimeSpan ?? TimeSpan.Zero))
            {
                try
                {
                    await SynchronizeFeatureConfig(ct);
                }
                catch (Exception ex)
                {
                    _logger?.Error(ex, $"Failed to refresh config [{_jsonId}], keeping the last valid one");
                }
            }

            return _config;
        }

        private void ReadStoredConfig()
        {
            if (_storedConfigRead || _config != null) return;
            _storedConfigRead = true;

            var json = _repository?.GetJson(_jsonId);
            if (json == null) return;
            try
            {
                _config = Validate(json);
                _hash = HashHelper.GetSha1(json);
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, $"Stored config [{_jsonId}] is not valid");
            }
        }

        /// <summary>
        /// Structure and values first (the mapper validates), then each setting's additional data
        /// through the app's own validator.
        /// </summary>
        private FeatureConfigs Validate(string json)
        {
            var config = FeatureConfigMapper.MapFeatureConfig(json);
            if (_customValidator == null) return config;

            foreach (var feature in config.Configs)
            foreach (var setting in feature.Settings)
            {
                if (!_customValidator.Validate(setting.Additional, feature.Feature))
                {
                    throw new FeatureConfigException($"Additional data of [{feature.Feature}] is not valid");
                }
            }

            return config;
        }
    }
}
