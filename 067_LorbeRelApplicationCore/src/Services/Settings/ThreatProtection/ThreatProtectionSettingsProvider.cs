/*
 * Builds the settings object for the threat protection component. It combines fixed literals,
 * feature config values, analytics settings, a resiliency URL and the entry assembly version. Each
 * call to Get creates a new object and awaits three async sources, so the values reflect
 * configuration at the moment of the call. The data folder is per user: a shared base directory
 * under common application data plus a short hash of the current user name.
 */
namespace LorbeRel.Application.Core.Services.Settings.ThreatProtection
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    using Liberation.Configuration;

    using LorbeRel.Core.Interfaces.FeatureConfig;
    using LorbeRel.Core.Interfaces.Resiliency;
    using LorbeRel.Core.Interfaces.Settings.Analytics;
    using LorbeRel.Core.Interfaces.Settings.ThreatProtection;
    using LorbeRel.Core.Models.Settings;
    using LorbeRel.Core.Tools;

    /// <summary>
    /// The threat protection settings provider.
    /// </summary>
    public class ThreatProtectionSettingsProvider : IThreatProtectionSettingsProvider
    {
        private readonly IThreatProtectionFeatureConfig _threatProtectionFeatureConfig;
        private readonly IAnalyticsSettingsProvider _analyticsSettingsProvider;
        private readonly IResiliencyUrlGeneric _resiliencyUrls;
        private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
        private readonly string _baseThreatProtectionDirectory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreatProtectionSettingsProvider"/> class.
        /// </summary>
        /// <param name="threatProtectionFeatureConfig">The threat protection feature config.</param>
        /// <param name="analyticsSettingsProvider">The analytics settings provider.</param>
        /// <param name="resiliencyUrls">The resiliency urls.</param>
        /// <param name="assembliesCacheProvider">The assemlies cache provider.</param>
        public ThreatProtectionSettingsProvider(
            IThreatProtectionFeatureConfig threatProtectionFeatureConfig,
            IAnalyticsSettingsProvider analyticsSettingsProvider,
            IResiliencyUrlGeneric resiliencyUrls,
            ISandboxAssembliesCacheProvider assembliesCacheProvider)
        {
            _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
            _analyticsSettingsProvider = analyticsSettingsProvider;
            _resiliencyUrls = resiliencyUrls;
            _assembliesCacheProvider = assembliesCacheProvider;
            // The base path is CommonApplicationData\LorbeRel\ThreatProtection, shared by all
            // users. Get appends the part for each user.
            _baseThreatProtectionDirectory = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "LorbeRel",
                "ThreatProtection");
        }

        /// <inheritdoc />
        public async Task<ThreatProtectionSettings> Get()
        {
            var analyticSettings = _analyticsSettingsProvider.Get();
            // Takes the first 12 characters of the SHA-256 string of the user name. This gives a
            // folder name that stays the same for a given user name without using the name itself
            // in the path.
            var userNameHash = HashingString.GetHashSha256(Environment.UserName).Substring(0, 12);

            // The intervals, timeouts and file scanning flags are fixed literals. Only the
            // extensions, the logging flag, the endpoint host, the production flag, the database
            // path, the version and the user come from injected sources or the environment.
            var threatProtectionSettings = new ThreatProtectionSettings
            {
                ThreatProtectionFolderPath = Path.Combine(_baseThreatProtectionDirectory, userNameHash),
                UrlMonitoringEndpoint = $"https://tp.{await _resiliencyUrls.Url}",
                UrlMonitoringRefreshInterval = 3600,
                FileScanningMonitorExtensions = await _threatProtectionFeatureConfig.MonitoringExtensions(),
                FileScanningNetworkTimeout = 60000,
                FileScanningTimeout = 30000,
                FileScanningReportAds = true,
                FileScanningReportOnOpen = false,
                FileScanningReportOnWrite = true,
                FileScanningBrowsersOnly = false,
                ClientName = "LorbeRel",
                IsProd = analyticSettings.IsProd,
                ClientVersion = _assembliesCacheProvider.EntryAssemblyVersion(),
                AnalyticsDatabasePath = analyticSettings.AnalyticsAppDatabasePath,
                CurrentSystemUser = Environment.UserName,
                FullLoggingForLibsEnabled = await _threatProtectionFeatureConfig.IsLibsFullLoggingEnabled()
            };

            return threatProtectionSettings;
        }
    }
}
