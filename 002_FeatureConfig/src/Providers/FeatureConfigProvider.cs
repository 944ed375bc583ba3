/*
 * Answers feature-value queries from cached configuration. For a feature, it picks the heaviest
 * setting whose targeting matches the running environment. Each instance builds and holds its own
 * FeatureConfigCacheProvider from the given JSON source, repository and settings.
 * SynchronizeFeatureConfig refreshes that cache and GetValue reads from it. Both public methods
 * catch and log every exception, so a failed sync only leaves a log entry and a failed lookup
 * returns the caller's default instead of throwing.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Model;
using FeatureConfig.Interfaces;
using FeatureConfig.Models;
using NLog;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Providers
{
    public class FeatureConfigProvider : IFeatureConfigProvider
    {
        private readonly IFeatureConfigCacheProvider _featureConfigCacheProvider;
        private readonly AppEnvironment _appEnvironment;
        private readonly ILogger _logger;

        /// <param name="jsonId">This ID is used for caching json in repo</param>
        public FeatureConfigProvider(IJsonProvider jsonProvider, IJsonRepository repo, ILogger logger, AppEnvironment appEnv, ConfigSettings settings,
            string jsonId, Core.Interfaces.ICustomValidator customValidator = null, IFeatureConfigLifetimeEventsReporter lifetimeEventsReporter = null)
        {
            _appEnvironment = appEnv;
            _logger = logger;
            // Created here rather than injected, so the jsonId, validator and reporter reach the
            // cache only through this constructor.
            _featureConfigCacheProvider = new FeatureConfigCacheProvider(jsonProvider, repo, _logger, settings, jsonId, customValidator, lifetimeEventsReporter);
        }

        public async Task SynchronizeFeatureConfig(CancellationToken ct)
        {
            try
            {
                _logger?.Info("Synchronizing config with cache");
                await _featureConfigCacheProvider.SynchronizeFeatureConfig(ct);
            }
            catch (Exception ex)
            {
                // Only logged; callers cannot tell from the returned task whether the sync
                // succeeded.
                _logger?.Error(ex, "Failed to synchronize with cache");
            }
        }

        public async Task<T> GetValue<T>(string feature, CancellationToken ct, T defaultValue)
        {
            try
            {
                _logger?.Info($"Getting [{feature}] value...");

                var featureConfigs = await _featureConfigCacheProvider.GetConfig(ct);
                var setting = GetSetting(feature, featureConfigs);
                if (setting != null)
                {
                    _logger?.Info($"Returning value from config [{setting.Value}]...");
                    // If the stored value cannot be cast to T, the exception goes to the catch
                    // below and the default is returned.
                    return (T)setting.Value;
                }

                _logger?.Info($"Returning default value [{defaultValue}]");
                return defaultValue;
            }
            catch (Exception ex)
            {
                // This also catches cancellation, so a cancelled token yields the default rather
                // than an OperationCanceledException.
                _logger?.Error(ex, $"Failed to get [{feature}] value. Returning default value: [{defaultValue}]");
                return defaultValue;
            }
        }

        internal Core.Model.Setting GetSetting(string feature, Core.Model.FeatureConfigs featureConfig)
        {
            // A null config set or an unknown feature gives null. Names are compared with ordinal,
            // case-sensitive equality, and if a name repeats, the first entry wins.
            var config = featureConfig?.Configs?.FirstOrDefault(x => x.Feature == feature);
            // An empty settings array counts as "no value", so GetValue falls back to the default.
            if (config == null || config.Settings.Length == 0)
            {
                return null;
            }

            return GetValidSetting(config.Settings);
        }

        internal Core.Model.Setting GetValidSetting(Core.Model.Setting[] settings)
        {
            // Heaviest first; OrderByDescending is stable, so equal weights keep array order, e.g.
            // weights 1, 5, 5 are tried as the first 5, then the second 5, then 1.
            foreach (var setting in settings.OrderByDescending(x => x.Weight))
            {
                // An empty filter list matches any environment; otherwise the environment's value
                // must appear in the list.
                var os = setting.Os.Length == 0 || setting.Os.Contains(_appEnvironment.Windows);
                var architecture = setting.Architecture.Length == 0 || setting.Architecture.Contains(_appEnvironment.Architecture);
                var channel = setting.Channel.Length == 0 || setting.Channel.Contains(_appEnvironment.Channel);
                var version = IsAppVersionValid(setting.AppVersion);

                // The first setting passing all four checks is returned, so a lighter setting is
                // used only when every heavier one fails.
                var isSettingValid = os && architecture && channel && version;

                if (isSettingValid)
                {
                    return setting;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses System.Version ordering, e.g. running 2.1 passes GreaterThanOrEqual 2.0 and fails
        /// LessThan 2.0; Equal counts components, so 2.0 does not equal 2.0.0.
        /// </summary>
        internal bool IsAppVersionValid(Core.Model.VersionComparator appVersion)
        {
            switch (appVersion.ComparisonOperator)
            {
                case Core.Enums.Comparator.Equal: return _appEnvironment.AppVersion == appVersion.AppVersion;
                case Core.Enums.Comparator.GreaterThan: return _appEnvironment.AppVersion > appVersion.AppVersion;
                case Core.Enums.Comparator.LessThan: return _appEnvironment.AppVersion < appVersion.AppVersion;
                case Core.Enums.Comparator.GreaterThanOrEqual: return _appEnvironment.AppVersion >= appVersion.AppVersion;
                case Core.Enums.Comparator.LessThanOrEqual: return _appEnvironment.AppVersion <= appVersion.AppVersion;
                // NotComparable means no version limit. Unknown operators never match.
                case Core.Enums.Comparator.NotComparable: return true;
                default: return false;
            }
        }
    }
}
