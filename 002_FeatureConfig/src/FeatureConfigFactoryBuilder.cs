/*
 * Fluent builder for the feature config factory. Each With method stores one value and returns the
 * same builder, so calls can be chained in any order, and a later call overwrites an earlier one.
 * Build passes every collected value to a new FeatureConfigFactory, and values never set arrive
 * there as null. The metadata and the explicit channel and version are kept side by side, and the
 * factory prefers the metadata's values.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Model;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;

namespace FeatureConfig
{
    /// <summary>
    /// Collects what every config shares; only the file provider is required.
    /// </summary>
    public class FeatureConfigFactoryBuilder
    {
        private IFileProvider _fileProvider;
        private IFeatureConfigLifetimeEventsReporter _lifetimeEventsReporter;
        private IBridaLiaMetadata _metadata;
        private string _channelName;
        private Version _appVersion;
        private string _cacheFolder;
        private ICustomValidator _customValidator;
        /// <summary>
        /// Configs refresh every five minutes unless WithConfigSettings is called. That call
        /// replaces this whole object, including the refresh interval.
        /// </summary>
        private ConfigSettings _configSettings = new ConfigSettings { RefreshTimeSpan = TimeSpan.FromMinutes(5) };
        /// <summary>
        /// Without WithLogger, FileFeatureConfig's log entries are discarded.
        /// </summary>
        private ILoggerFactory _loggerFactory = NullLoggerFactory.Instance;

        public FeatureConfigFactoryBuilder WithFileProvider(IFileProvider fileProvider)
        {
            _fileProvider = fileProvider;
            return this;
        }

        public FeatureConfigFactoryBuilder WithLifetimeEventsReporter(IFeatureConfigLifetimeEventsReporter reporter)
        {
            _lifetimeEventsReporter = reporter;
            return this;
        }

        /// <summary>
        /// Channel and version are then read from the metadata each time a config is created.
        /// </summary>
        public FeatureConfigFactoryBuilder WithBridaLiaEnvironment(IBridaLiaMetadata metadata)
        {
            _metadata = metadata;
            return this;
        }

        /// <summary>
        /// These values are used only when no metadata is set, or when the metadata returns null. A
        /// null version ends up as 0.0.
        /// </summary>
        public FeatureConfigFactoryBuilder WithAppEnvironment(string channelName, Version appVersion)
        {
            _channelName = channelName;
            _appVersion = appVersion;
            return this;
        }

        /// <summary>
        /// Valid configs are kept as files in this folder and used after a restart until a
        /// refresh succeeds.
        /// </summary>
        public FeatureConfigFactoryBuilder WithFileBackedCache(string folder)
        {
            _cacheFolder = folder;
            return this;
        }

        public FeatureConfigFactoryBuilder WithAdditionalValidator(ICustomValidator validator)
        {
            _customValidator = validator;
            return this;
        }

        public FeatureConfigFactoryBuilder WithConfigSettings(ConfigSettings settings)
        {
            _configSettings = settings;
            return this;
        }

        public FeatureConfigFactoryBuilder WithLogger(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
            return this;
        }

        public IFeatureConfigFactory Build()
        {
            if (_fileProvider == null) throw new InvalidOperationException("A file provider is required.");

            return new FeatureConfigFactory(_fileProvider, _lifetimeEventsReporter, _metadata, _channelName, _appVersion,
                _cacheFolder, _customValidator, _configSettings, _loggerFactory);
        }
    }
}
