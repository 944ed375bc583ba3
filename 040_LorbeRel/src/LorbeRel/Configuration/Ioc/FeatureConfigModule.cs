/*
 * Configures the client's feature config for the base module: the cache folder, the names of the
 * config files to load, and the typed wrapper built over each file. Every wrapper registration
 * names one of the listed files and a factory that builds the wrapper from that file's config
 * object. A facade over the wrappers is registered last as one shared instance.
 */
using System;
using System.IO;
using Autofac;
using LorbeRel.FeatureConfig;
using LorbeRel.FeatureConfig.Configs;

namespace LorbeRel.Configuration.Ioc;

/// <summary>
/// The client's feature config: the files it reads, where their cache lives, and the typed
/// wrappers over each file. The file names are the client's own ids for its config files.
/// </summary>
public class FeatureConfigModule : FeatureConfigModuleBase
{
    /// <summary>
    /// Public constants, so other code can name the same files without repeating the text.
    /// </summary>
    public const string AppConfigName = "lorberel-app";
    public const string ConnectionConfigName = "lorberel-connection";
    public const string MeshnetConfigName = "lorberel-meshnet";
    public const string ThreatProtectionConfigName = "lorberel-threat-protection";
    public const string LibTelioConfigName = "lorberel-libtelio";
    public const string OnboardingConfigName = "lorberel-onboarding";
    public const string SurveysConfigName = "lorberel-surveys";
    public const string UserJourneyConfigName = "lorberel-user-journey";
    public const string AnalyticsConfigName = "lorberel-analytics";

    /// <summary>
    /// Per user, beside the app's other local data.
    /// </summary>
    protected override string CachePath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel", "FeatureConfig");

    /// <summary>
    /// Holds each of the nine names once; every name used in RegisterTypedWrappers comes from this
    /// list.
    /// </summary>
    protected override string[] FeatureConfigFilesNames =>
    [
        AppConfigName,
        ConnectionConfigName,
        MeshnetConfigName,
        ThreatProtectionConfigName,
        LibTelioConfigName,
        OnboardingConfigName,
        SurveysConfigName,
        UserJourneyConfigName,
        AnalyticsConfigName,
    ];

    protected override void RegisterTypedWrappers(ContainerBuilder builder)
    {
        // Three wrappers read the same app file: LorbeRelFeatureConfig, AbTestsConfig and
        // DnsFailuresFeatureConfig each get the config object for AppConfigName.
        RegisterTypedWrapper(builder, AppConfigName, c => new LorbeRelFeatureConfig(c));
        RegisterTypedWrapper(builder, AppConfigName, c => new AbTestsConfig(c));
        RegisterTypedWrapper(builder, AppConfigName, c => new DnsFailuresFeatureConfig(c));
        RegisterTypedWrapper(builder, ConnectionConfigName, c => new ConnectionFeatureConfig(c));
        RegisterTypedWrapper(builder, MeshnetConfigName, c => new LorbeRel.FeatureConfig.Configs.MeshnetFeatureConfig(c));
        RegisterTypedWrapper(builder, ThreatProtectionConfigName, c => new LorbeRel.FeatureConfig.Configs.ThreatProtectionFeatureConfig(c));
        RegisterTypedWrapper(builder, LibTelioConfigName, c => new LibTelioFeatureConfig(c));
        RegisterTypedWrapper(builder, OnboardingConfigName, c => new OnboardingFeatureConfig(c));
        RegisterTypedWrapper(builder, SurveysConfigName, c => new SurveysFeatureConfig(c));
        RegisterTypedWrapper(builder, UserJourneyConfigName, c => new UserJourneyFeatureConfig(c));
        // The analytics file backs the FendatoEventToggleConfig wrapper.
        RegisterTypedWrapper(builder, AnalyticsConfigName, c => new LorbeRel.FeatureConfig.Configs.FendatoEventToggleConfig(c));

        // Registered under all its interfaces as a single instance, so every consumer of any of
        // them shares one facade.
        builder.RegisterType<LorbeRel.FeatureConfig.Configs.FeatureConfigFacade>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }
}
