/*
 * Autofac module base that wires up the whole feature-config stack. Load first registers the
 * validators and shared services, then a single IFeatureConfigFactory, then one singleton
 * IFeatureConfig for each file name the derived module lists, and finally any typed wrappers. The
 * static ConfigSettings instance is registered in the container and also passed to the factory.
 * SynchronizationInitializer and the factory therefore see the same five-minute refresh interval.
 * Derived modules supply the cache directory and the file names, and can override
 * RegisterTypedWrappers.
 */
using System;
using Autofac;
using FeatureConfig;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Model;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.SurveyEngine;
using LorbeRel.FeatureConfig.AdditionalData;
using LorbeRel.FeatureConfig.Configs;
using LorbeRel.FeatureConfig.LifetimeAnalytics;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.FeatureConfig;

public abstract class FeatureConfigModuleBase : Module
{
    /// <summary>
    /// Shared across all modules of this type, because it is static. Changing it here changes both
    /// the factory's settings and the refresh interval used by SynchronizationInitializer.
    /// </summary>
    private static readonly ConfigSettings _featureConfigsSettings = new()
    {
        RefreshTimeSpan = TimeSpan.FromMinutes(5)
    };

    protected abstract string CachePath { get; }
    protected abstract string[] FeatureConfigFilesNames { get; }

    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        RegisterValidators(builder);
        RegisterSharedServices(builder);
        RegisterFactory(builder);
        RegisterAllConfigs(builder);
        RegisterTypedWrappers(builder);
    }

    protected virtual void RegisterTypedWrappers(ContainerBuilder builder)
    {
        // Default implementation - derived modules can override to register typed wrappers
    }

    /// <summary>
    /// Registers a singleton wrapper built from the IFeatureConfig registered under configName.
    /// configName must be one of FeatureConfigFilesNames, or the named resolve fails when the
    /// wrapper is first requested.
    /// </summary>
    protected static void RegisterTypedWrapper<TWrapper>(
        ContainerBuilder builder,
        string configName,
        Func<IFeatureConfig, TWrapper> factory)
        where TWrapper : class
    {
        builder.Register(c =>
            {
                var config = c.ResolveNamed<IFeatureConfig>(configName);
                return factory(config);
            })
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    private static void RegisterValidators(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<AdditionalDataConfigValidator, ICustomValidator>(asImplementedInterfaces: true)
            .Add<UserJourneyDataValidator>(asImplementedInterfaces: true)
            .Add<LibTelioConfigStorage>(asImplementedInterfaces: true)
            .Add<SurveyConfigValidator, ISurveyConfigValidator>();
    }

    private static void RegisterSharedServices(ContainerBuilder builder)
    {
        // The retry scheduler is built with a 5-second delay, and
        // FeatureConfigLifetimeEventsReporter receives it as its send scheduler.
        builder.Singletons()
            .AddInstance(_featureConfigsSettings)
            .Add<FeatureConfigFileProvider, IFileProvider>()
            .Add<BridaLiaMetadata, IBridaLiaMetadata>()
            .Add<SharedFeatureConfigProvider, ISharedFeatureConfig>()
            .Add<FeatureConfigLifetimeEventsReporter, IFeatureConfigLifetimeEventsReporter>()
            .Add<SynchronizationInitializer>()
            .AddContext<IRetryScheduler>(
                _ => new DebouncedRetryScheduler(TimeSpan.FromSeconds(5)));
    }

    /// <summary>
    /// This is an instance method because it reads the derived module's CachePath for the
    /// file-backed cache.
    /// </summary>
    private void RegisterFactory(ContainerBuilder builder)
    {
        builder.Singletons()
            .AddContext<IFeatureConfigFactory>(c =>
                new FeatureConfigFactoryBuilder()
                    .WithLifetimeEventsReporter(c.Resolve<IFeatureConfigLifetimeEventsReporter>())
                    .WithFileProvider(c.Resolve<IFileProvider>())
                    .WithBridaLiaEnvironment(c.Resolve<IBridaLiaMetadata>())
                    .WithFileBackedCache(CachePath)
                    .WithAdditionalValidator(c.Resolve<ICustomValidator>())
                    .WithConfigSettings(_featureConfigsSettings)
                    .WithLogger(c.Resolve<ILoggerFactory>())
                    .Build());
    }

    /// <summary>
    /// Each listed file name gets its own singleton config, created by the shared factory and
    /// registered under that name.
    /// </summary>
    private void RegisterAllConfigs(ContainerBuilder builder)
    {
        foreach (var configName in FeatureConfigFilesNames)
        {
            // A C# foreach creates a fresh configName on each iteration. Each lambda therefore
            // captures its own name, not the last one in the list.
            builder.Register(c =>
                {
                    var factory = c.Resolve<IFeatureConfigFactory>();
                    return factory.Create(configName);
                })
                .AsImplementedInterfaces()
                .Named<IFeatureConfig>(configName)
                .SingleInstance();
        }
    }
}
