/*
 * Wires the service's remote feature configuration into Autofac. A single IFeatureConfigFactory is
 * built from the app settings, the file provider and the logger, with a file-backed cache in the
 * machine-wide data folder and a five-minute refresh. That factory creates four named
 * IFeatureConfig singletons for the service, meshnet, shared and A/B test configs, and each typed
 * config wrapper resolves its source by name. Every registration here is created once per
 * container.
 */
using System;
using System.IO;
using Autofac;
using FeatureConfig;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Model;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.FeatureConfig;
using AbTestsConfig = LorbeRel.FeatureConfig.Configs.AbTestsConfig;
using SharedFeatureConfig = LorbeRel.FeatureConfig.Configs.SharedFeatureConfig;
using LorbeRel.Service.FeatureConfig;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules
{
    internal class ServiceFeatureConfigModule : Module
    {
        /// <summary>
        /// Links the named service config registration to the lookup in the
        /// LorbeRelServiceFeatureConfig wrapper; if the two names differ, that resolve throws.
        /// </summary>
        private const string LorbeRelServiceConfigProviderKey = "LorbeRelServiceConfigProvider";
        /// <summary>
        /// Name of the remote config set that the factory is asked to create for the service.
        /// </summary>
        private const string LorbeRelServiceConfigName = "LorbeRelService";

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.Register(c =>
                {
                    IStaticAppSettings settings = c.Resolve<IStaticAppSettings>();
                    IFileProvider fileProvider = c.Resolve<IFileProvider>();
                    ILoggerFactory loggerFactory = c.Resolve<ILoggerFactory>();

                    // Logs the same channel and version that go to WithAppEnvironment below, so
                    // the log shows which environment the configs were built for.
                    loggerFactory.CreateLogger<ServiceFeatureConfigModule>()
                        .LogInformation("Feature config is set for channel: {channelName}, app version {appVersion}", settings.ChannelName(), settings.AppVersion());

                    // The five-minute RefreshTimeSpan sets the factory's refresh interval, and
                    // FeatureConfigsFolderPath supplies the folder for the file-backed cache.
                    return new FeatureConfigFactoryBuilder()
                        .WithFileProvider(fileProvider)
                        .WithAppEnvironment(settings.ChannelName(), settings.AppVersion())
                        .WithFileBackedCache(FeatureConfigsFolderPath())
                        .WithConfigSettings(new ConfigSettings { RefreshTimeSpan = TimeSpan.FromMinutes(5) })
                        .WithLogger(loggerFactory)
                        .Build();
                })
                .As<IFeatureConfigFactory>()
                .SingleInstance();

            // The named entry is what the typed wrapper looks up, so this name and the one passed
            // to ResolveNamed must stay equal.
            builder.Register(c => { return c.Resolve<IFeatureConfigFactory>().Create(LorbeRelServiceConfigName); })
                .Named<IFeatureConfig>(LorbeRelServiceConfigProviderKey)
                .AsImplementedInterfaces()
                .SingleInstance();

            // Meshnet's config name and key come from Consts, so other code can resolve the same
            // named config.
            builder.Register(c => { return c.Resolve<IFeatureConfigFactory>().Create(Consts.MeshnetConfigName); })
                .Named<IFeatureConfig>(Consts.MeshnetConfigProviderKey)
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.Register(c => { return c.Resolve<IFeatureConfigFactory>().Create("SharedConfig"); })
                .Named<IFeatureConfig>("SharedConfigProvider")
                .AsImplementedInterfaces()
                .SingleInstance();

            // A/B test config, which AbTestsConfig wraps further down.
            builder.Register(c => { return c.Resolve<IFeatureConfigFactory>().Create("AbTests"); })
                .Named<IFeatureConfig>("AbTestsProvider")
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.Register(c =>
                {
                    // Resolving by name picks the service's own config out of the several
                    // IFeatureConfig registrations.
                    return new LorbeRelServiceFeatureConfig(c.ResolveNamed<IFeatureConfig>(LorbeRelServiceConfigProviderKey));
                })
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.Register(c =>
                {
                    return new MeshnetServiceFeatureConfig(c.ResolveNamed<IFeatureConfig>(Consts.MeshnetConfigProviderKey));
                })
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.Register(c =>
                {
                    return new AbTestsConfig(c.ResolveNamed<IFeatureConfig>("AbTestsProvider"));
                })
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.Register(c =>
                {
                    return new SharedFeatureConfig(c.ResolveNamed<IFeatureConfig>("SharedConfigProvider"));
                })
                .AsImplementedInterfaces()
                .SingleInstance();

            // The preloader is exposed through all of its interfaces as one shared instance.
            builder.RegisterType<FeatureConfigPreloader>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<FeatureConfigChannelUpdater>().As<IFeatureConfigChannelUpdater>().SingleInstance();

            // RandomEncryptionSession is built only when it is first resolved.
            builder.Singletons()
                .Add<RandomEncryptionSession, Infrastructure.Api.IRandomEncryptionSession>(autoActivate: false);
        }

        /// <summary>
        /// This resolves to the machine-wide application data folder, for example
        /// C:\ProgramData\LorbeRel\FeatureConfigs, which is shared by all users.
        /// </summary>
        private static string FeatureConfigsFolderPath()
        {
            string commonDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            return Path.Combine(commonDirectory, "LorbeRel", "FeatureConfigs");
        }
    }
}
