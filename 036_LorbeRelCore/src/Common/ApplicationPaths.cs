/*
 * Builds the application's file-system locations by joining fixed folder and file names onto the
 * per-user and machine-wide application data roots. The nested class derives its settings database
 * paths from the machine-wide root. Nothing here creates folders or checks that they exist.
 */
using System;
using System.IO;

namespace LorbeRel.Core.Common;

public static class ApplicationPaths
{
    /// <summary>
    /// Resolved once, when the class is first used; each property below rebuilds its combined path
    /// on every read.
    /// </summary>
    public static readonly string LocalAppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel");
    public static string LocalAppDataLogs { get => Path.Combine(LocalAppData, "logs"); }
    public static readonly string ProgramData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel");
    public static string CommonAppDataUpdates { get => Path.Combine(ProgramData, "Updates"); }
    public static string LocalAppDataFeatureConfigs { get => Path.Combine(LocalAppData, "FeatureConfigs"); }

    private const string RemoteConfigFileName = "remote.json";
    public static string RemoteConfigFilePath { get => Path.Combine(ProgramData, RemoteConfigFileName); }

    public static string ProgramDataFeatureConfigs { get => Path.Combine(ProgramData, "FeatureConfigs"); }

    public static class ServiceConfig
    {
        public const string TpSettingsDbKey = "threatProtectionSettingsDb";

        private const string ServiceConfigFileName = "settings.db";
        /// <summary>
        /// The same settings.db name is reused under ThreatProtection/Settings, so FilePath and
        /// TpFilePath differ only by folder.
        /// </summary>
        public static string FilePath { get => Path.Combine(ApplicationPaths.ProgramData, ServiceConfigFileName); }

        public static string TpSettingsFolderPath { get => Path.Combine(ApplicationPaths.ProgramData, "ThreatProtection", "Settings"); }
        public static string TpFilePath { get => Path.Combine(TpSettingsFolderPath, ServiceConfigFileName); }

        /// <summary>
        /// This is a separate folder from TpSettingsFolderPath: it sits directly under the
        /// machine-wide root.
        /// </summary>
        public static string UserSettingsFolderPath { get => Path.Combine(ApplicationPaths.ProgramData, "settings"); }

        public static string ConnectionConfigFile { get => Path.Combine(UserSettingsFolderPath, "connection.db"); }
    }
}
