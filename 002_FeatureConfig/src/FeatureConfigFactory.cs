/*
 * Builds each feature config from values that the builder set once and that never change
 * afterwards. Create first describes the machine and the app as an AppEnvironment. It then wires a
 * provider that reads JSON through the file provider, can cache that JSON on disk, and logs under
 * an NLog name for that config. Finally it wraps the provider in a FileFeatureConfig. Nothing is
 * kept between calls, so every Create builds a new environment, provider and repository, and it
 * picks up the metadata's current values.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Model;
using FeatureConfig.JsonProviders;
using FeatureConfig.Providers;
using FeatureConfig.Repositories;
using Microsoft.Extensions.Logging;
using System;

namespace FeatureConfig
{
    /// <summary>
    /// Creates one IFeatureConfig per config file name, all sharing the file provider, cache folder,
    /// validator and reporter the builder collected.
    /// </summary>
    internal class FeatureConfigFactory : IFeatureConfigFactory
    {
        private readonly IFileProvider _fileProvider;
        private readonly IFeatureConfigLifetimeEventsReporter _lifetimeEventsReporter;
        private readonly IBridaLiaMetadata _metadata;
        private readonly string _channelName;
        private readonly Version _appVersion;
        private readonly string _cacheFolder;
        private readonly ICustomValidator _customValidator;
        private readonly ConfigSettings _configSettings;
        private readonly ILoggerFactory _loggerFactory;

        public FeatureConfigFactory(IFileProvider fileProvider, IFeatureConfigLifetimeEventsReporter lifetimeEventsReporter,
            IBridaLiaMetadata metadata, string channelName, Version appVersion, string cacheFolder,
            ICustomValidator customValidator, ConfigSettings configSettings, ILoggerFactory loggerFactory)
        {
            _fileProvider = fileProvider;
            _lifetimeEventsReporter = lifetimeEventsReporter;
            _metadata = metadata;
            _channelName = channelName;
            _appVersion = appVersion;
            _cacheFolder = cacheFolder;
            _customValidator = customValidator;
            _configSettings = configSettings;
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// The app's channel and version are read here, from the metadata when one was given.
        /// </summary>
        public IFeatureConfig Create(string configName)
        {
            // The channel falls back from the metadata to the builder's channel name. The version
            // falls back from the metadata to the builder's version, and to 0.0 when neither gives
            // one. Architecture follows the operating system, so a 32-bit process on 64-bit
            // Windows still reports X64.
            var environment = new AppEnvironment
            {
                Architecture = Environment.Is64BitOperatingSystem ? ArchitectureType.X64 : ArchitectureType.X86,
                Windows = CurrentWindows(),
                Channel = FileFeatureConfig.ToChannel(_metadata?.ChannelName() ?? _channelName),
                AppVersion = _metadata?.AppVersion() ?? _appVersion ?? new Version(0, 0)
            };
            // Without a cache folder the provider gets a null repository, and no JSON is stored on
            // disk.
            var repository = _cacheFolder == null ? null : new FileJsonRepository(_cacheFolder);
            // Each config logs to its own NLog logger: config name "settings" gives
            // "FeatureConfig.settings". FileFeatureConfig itself logs through the ILoggerFactory.
            var provider = new FeatureConfigProvider(
                new FileProviderJsonProvider(_fileProvider, _lifetimeEventsReporter), repository,
                NLog.LogManager.GetLogger($"FeatureConfig.{configName}"), environment, _configSettings, configName,
                _customValidator, _lifetimeEventsReporter);

            return new FileFeatureConfig(configName, provider, environment, _loggerFactory.CreateLogger<FileFeatureConfig>());
        }

        /// <summary>
        /// Maps the running OS to a PlatformVersion from its version numbers. Major 10 is split by
        /// build: 10.0.22631 gives Windows11 and 10.0.19045 gives Windows10. Version 6.3 gives
        /// Windows81 and 6.1 gives Windows7. Anything else, including 6.2 and every non-Windows
        /// system, gives NotSupported.
        /// </summary>
        private static PlatformVersion CurrentWindows()
        {
            if (!OperatingSystem.IsWindows()) return PlatformVersion.NotSupported;

            var version = Environment.OSVersion.Version;
            if (version.Major == 10) return version.Build >= 22000 ? PlatformVersion.Windows11 : PlatformVersion.Windows10;
            if (version.Major == 6 && version.Minor == 3) return PlatformVersion.Windows81;
            if (version.Major == 6 && version.Minor == 1) return PlatformVersion.Windows7;
            return PlatformVersion.NotSupported;
        }
    }
}
