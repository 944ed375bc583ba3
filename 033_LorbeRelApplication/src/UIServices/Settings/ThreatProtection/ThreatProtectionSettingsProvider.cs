/*
 * Builds the settings object for threat protection on demand. It combines analytics settings,
 * feature-configuration flags, the monitoring URL, the entry assembly version, stored app
 * settings, the current user's email and fixed values. It also derives a folder path for each user
 * name and reads the Windows user SID. Nothing is cached, so each Get call queries every provider
 * again.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Settings.Analytics;
using IAnalyticsSettingsProvider = LorbeRel.Service.Contracts.Models.Settings.Analytics.IAnalyticsSettingsProvider;
using LorbeRel.Core.Interfaces.Settings.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Tools;
using Liberation.Configuration;
using FendaTo.Core;

namespace LorbeRel.Application.UIServices.Settings.ThreatProtection
{
    public class ThreatProtectionSettingsProvider : IThreatProtectionSettingsProvider
    {
        private readonly IThreatProtectionFeatureConfig _threatProtectionFeatureConfig;
        private readonly IAnalyticsSettingsProvider _analyticsSettingsProvider;
        private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
        private readonly IThreatProtectionUrlProvider _threatProtectionUrlProvider;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly ICurrentUser _currentUser;
        private readonly string _baseThreatProtectionDirectory;

        public ThreatProtectionSettingsProvider(
            IThreatProtectionFeatureConfig threatProtectionFeatureConfig,
            IAnalyticsSettingsProvider analyticsSettingsProvider,
            ISandboxAssembliesCacheProvider assembliesCacheProvider,
            IThreatProtectionUrlProvider threatProtectionUrlProvider,
            IAppSettingsManager appSettingsManager, 
            ICurrentUser currentUser)
        {
            _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
            _analyticsSettingsProvider = analyticsSettingsProvider;
            _assembliesCacheProvider = assembliesCacheProvider;
            _threatProtectionUrlProvider = threatProtectionUrlProvider;
            _appSettingsManager = appSettingsManager;
            _currentUser = currentUser;
            // The base folder lies under the machine-wide common application data folder, so all
            // users share it. Get then appends a subfolder for each user name.
            _baseThreatProtectionDirectory =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "ThreatProtection");
        }

        public async Task<ThreatProtectionSettings> Get()
        {
            var analyticSettings = _analyticsSettingsProvider.Get();
            // The folder name is the first 12 characters of the SHA-256 hash string of the current
            // user name. The same user name always maps to the same subfolder.
            var analyticsUniqueId = HashingString.GetHashSha256(Environment.UserName).Substring(0, 12);

            // Each awaited provider call in this initializer runs in turn, not in parallel. The
            // other values are fixed and are passed through as they are.
            return new ThreatProtectionSettings
            {
                ThreatProtectionFolderPath = Path.Combine(_baseThreatProtectionDirectory, analyticsUniqueId),
                WebMonitoringEndpoint = await _threatProtectionUrlProvider.GetMonitoringUrl(),
                WebMonitoringRefreshInterval = 3600,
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
                AnalyticsDatabasePath = analyticSettings.AnalyticsDatabasePath,
                CurrentSystemUser = Environment.UserName,
                FullLoggingForLibsEnabled = await _threatProtectionFeatureConfig.IsLibsFullLoggingEnabled(),
                DeveloperEventsEnabled = await _threatProtectionFeatureConfig.IsDeveloperEventsEnabled(),
                ExtensionScanningEnabled = await _threatProtectionFeatureConfig.IsExtensionScanningEnabled(),
                ThreatProtectionGrpcChannelHandlingEnabled =
                    await _threatProtectionFeatureConfig.IsThreatProtectionGrpcChannelHandlingEnabled(),
                IsMlEnabled = await _threatProtectionFeatureConfig.IsMlEnabled(),
                IsMlConfigurationSet = await _threatProtectionFeatureConfig.IsMlConfigurationSet(),
                TrustMlPredictionIndex = await _threatProtectionFeatureConfig.TrustMlPredictionIndex(),
                LastUsedLibmanglerVersion = _appSettingsManager.Get().LastUsedLibmanglerVersion,
                VulnerabilityDetectionDeveloperEventsEnabled = 
                    await _threatProtectionFeatureConfig.IsVulnerabilityDetectionDeveloperEventsEnabled(),
                CurrentUserSID = GetCurrentUserSid(),
                UserEmail = _currentUser.User.Email
            };
        }

        private string GetCurrentUserSid()
        {
            try
            {
                // Any exception, including a null User on the current identity, is caught, and the
                // SID becomes an empty string. Building the settings never fails because of this
                // step.
                return WindowsIdentity.GetCurrent().User.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
