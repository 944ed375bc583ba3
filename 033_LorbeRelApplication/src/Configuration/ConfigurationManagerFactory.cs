/*
 * Builds the application's layered configuration. CreateBase adds the version, the embedded JSON
 * config resources, the service SQLite store and the certificate config. Create then layers
 * per-user JSON, two more SQLite stores, feature configs and an optional remote JSON file on top.
 * In a Microsoft.Extensions.Configuration manager, later sources override earlier ones for the
 * same key, so the order of the Add calls sets precedence. The QA config comes in only through
 * AddAutomationConfig in builds that define DEBUG or QA.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.FeatureConfig.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using Liberation.Configuration;
using LorbeRel.Core.Common;
using LorbeRel.Infrastructure.Settings;
using LorbeRel.Resources;

namespace LorbeRel.Application.Configuration;

public static class ConfigurationManagerFactory
{
    public static IConfigurationManager Create()
    {
        var manager = CreateBase();

        // The file name is the user name hash plus .json, so each hash maps to its own file in the
        // shared settings folder.
        var settingsFile = Path.Combine(ApplicationPaths.ServiceConfig.UserSettingsFolderPath, $"{UserNameProvider.UserNameHash}.json");
        var sqlDatabase = Path.Combine(ApplicationPaths.LocalAppData, "settings.db");

        manager.AddOptionalJsonFile(settingsFile);
        manager.AddSqlite(sqlDatabase);
        manager.AddSqlite(ApplicationPaths.ServiceConfig.ConnectionConfigFile);

        manager.AddFeatureConfig(c =>
        {
            c.Path = ApplicationPaths.ProgramDataFeatureConfigs;
        });

        // Added last, so the remote file's keys win over every earlier source that defines the
        // same key.
        manager.AddOptionalJsonFile(ApplicationPaths.RemoteConfigFilePath);

        return manager;
    }

    /// <summary>
    /// Because of the Conditional attributes, calls to this method are omitted unless the calling
    /// build defines DEBUG or QA; other builds never load the QA config.
    /// </summary>
    [Conditional("DEBUG")]
    [Conditional("QA")]
    public static void AddAutomationConfig(this IConfigurationManager manager) => manager.AddQaConfig();

    public static IConfigurationManager CreateBase()
    {
        var manager = new ConfigurationManager();

        // The in-memory Version entry comes first, so any later source that defines a Version key
        // overrides it.
        manager.AddInMemoryCollection(
            [
                new("Version", SandboxAssembliesCache.EntryAssemblyVersion()),
            ]);

        manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.json");
        manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.startup.json");
        manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.dashboard.json");
        manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.zones.json");
        manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.meshnet.json");
        manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.monitor.json");
        manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.family.json");
        // The service SQLite store follows the embedded JSON resources, so its values override
        // those resource defaults.
        manager.AddSqlite(ApplicationPaths.ServiceConfig.FilePath);

        manager.AddCertificatesConfig();

        return manager;
    }

    [Conditional("DEBUG")]
    [Conditional("QA")]
    private static void AddQaConfig(this IConfigurationManager manager)
        => manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.qa.json");

    /// <summary>
    /// Returns the same manager for chaining. CreateBase calls it after the service store, so
    /// certificate values override that store for shared keys.
    /// </summary>
    public static IConfigurationManager AddCertificatesConfig(this IConfigurationManager manager)
    {
        manager.AddJsonStreamFromResourceFile(
            LorbeRelResources.Assembly,
            "LorbeRel.Resources.Configs.config.certificates.json");
        return manager;
    }
}
