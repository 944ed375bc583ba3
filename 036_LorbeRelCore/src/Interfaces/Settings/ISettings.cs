/*
 * Declares the contract for the application's stored preferences and state: update and VPN
 * connection choices, auto-connect rules, kill switch and DNS options, threat and file protection
 * flags, meshnet options, window and dashboard UI state, first-run and onboarding markers, and
 * test-group strings. Every property except UpdateURI has both a getter and a setter, so callers
 * read and assign values directly. Four parameterless void methods complete the contract: Upgrade,
 * Save, Reload and Reset. What each of them does with the stored values is left to the
 * implementing class.
 */
using LorbeRel.Core.Models.Settings;
using System;
using System.Collections.Specialized;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface ISettings
    {
        /// <summary>
        /// Only a getter is declared, so code that holds just this interface cannot assign the
        /// update address.
        /// </summary>
        string UpdateURI { get; }
        string UpdateChannel { get; set; }

        string OvpnProtocol { get; set; }

        string VpnTechnology { get; set; }

        string RenewalToken { get; set; }

        ConnectionProtocol ConnectionProtocol { get; set; }

        string Units { get; set; }

        bool ShowNotifications { get; set; }

        bool AppFirstRun { get; set; }

        bool WasAppFirstRun { get; set; }

        bool AutoConnect { get; set; }

        bool StartOnStartup { get; set; }

        bool KillSwitch { get; set; }

        string DeviceID { get; set; }

        string SelectedAutoConnectTypes { get; set; }

        string AutoConnectQuery { get; set; }

        bool AutoConnectFastest { get; set; }

        /// <summary>
        /// Marked Obsolete, so each reference to it through this interface draws a build warning,
        /// yet implementations must still provide both accessors.
        /// </summary>
        [Obsolete]
        string SelectedAutoConnectType { get; set; }

        string AutoConnectPrimarySelection { get; set; }

        string AutoConnectSecondarySelection { get; set; }

        string AutoConnectTarget { get; set; }

        string AutoConnectMode { get; set; }

        bool UseCustomDns { get; set; }

        WindowPlacement WindowPlacement { get; set; }

        bool StartMinimized { get; set; }

        string DnsHosts { get; set; }

        bool CyberSec { get; set; }

        StringCollection CyberSecHosts { get; set; }

        string KillSwitchApps { get; set; }

        string RecentServers { get; set; }

        /// <summary>
        /// An array reference with no element constraint; the type permits null and duplicate ids,
        /// and assigning replaces the whole array reference.
        /// </summary>
        int[] FavoriteServersIds { get; set; }

        bool InternetKillSwitch { get; set; }

        bool InternetKillSwitchInFullMode { get; set; }

        bool LocalNetworkBlock { get; set; }

        /// <summary>
        /// Nullable, so callers must handle null as well as any DateTime; the same applies to
        /// ThreatProtectionLastVulnerabilityCheckTime and ResetProtocolTime.
        /// </summary>
        DateTime? UserSynchronizationTime { get; set; }

        bool MobilePromptShown { get; set; }

        PeriodicTasksTimesCollection PeriodicTasksTimes { get; set; }

        string UniqueUserAppId { get; set; }

        bool IsWifiSecIntroduced { get; set; }

        bool CanSendAnonymousData { get; set; }

        StringCollection TrustedWifiNetworks { get; set; }

        bool SuccessfullyConnectedToVPN { get; set; }

        string LocalizationCulture { get; set; }

        bool IsSplitTunnelingEnabled { get; set; }

        string SplitTunnelingMode { get; set; }

        string SplitTunnelingApps { get; set; }

        bool ThreatProtectionEnabled { get; set; }

        bool FileProtectionEnabled { get; set; }

        int SavedZoomLevel { get; set; }

        string LastFocusedMapItemPosition { get; set; }

        bool FilesDeepScanEnabled { get; set; }

        bool TrackingUrlsEnabledOnFirstTimeTPUse { get; set; }

        bool PreemptiveScanEnabledOnFirstTimeUse { get; set; }

        bool ScamDetectionEnabledOnFirstTimeUse { get; set; }

        bool TLSNotificationsEnabledOnFirstTimeUse { get; set; }

        bool CookiesConsentHiderWasUsedBeforeDisabling { get; set; }

        bool AreWebProtectionSettingsExpanded { get; set; }

        bool AreWebProtectionSettingsExpandedForTheFirstTime { get; set; }

        /// <summary>
        /// Stored as a plain int with no range declared here; the same holds for
        /// FileProtectionPreferedPauseButtonOption and
        /// DashboardConnectionPreferredPauseButtonOption.
        /// </summary>
        int WebProtectionPreferedPauseButtonOption { get; set; }

        int FileProtectionPreferedPauseButtonOption { get; set; }

        bool AreFileProtectionSettingsExpanded { get; set; }

        bool AreFileProtectionSettingsExpandedForTheFirstTime { get; set; }

        bool ThreatProtectionIntroShowed { get; set; }

        bool ThreatProtectionWebProtectionEnabled { get; set; }

        bool ThreatProtectionFileProtectionEnabled { get; set; }

        bool ThreatProtectionVulnerabilityDetectionEnabled { get; set; }

        DateTime? ThreatProtectionLastVulnerabilityCheckTime { get; set; }

        string VulnerabilityDetectionAppsHistory { get; set; }

        bool ThreatProtectionVulnerabilityDetectionSettingsMigrated { get; set; }

        bool ThreatProtectionDeepScanFeatureUserNotified { get; set; }

        bool WebProtectionDisabledByMeshnet { get; set; }

        bool IsMeshnetEnabled { get; set; }

        bool IsMeshnetLearnMoreExpanded { get; set; }

        bool IsMagicDnsPrimary { get; set; }

        bool IsMeshnetSentReceivedFiles { get; set; }

        bool IsMeshnetWindowsContextMenuEnabled { get; set; }

        bool BreachScannerEnabled { get; set; }

        bool DarkWebMonitorEnabled { get; set; }

        string DarkWebMonitorEnabledMetaState { get; set; }

        bool UserHasConnectedToVpn { get; set; }

        bool OnboardingCompleted { get; set; }

        bool AutoProtocolChangeShown { get; set; }

        string ConnectionQuery { get; set; }

        /// <summary>
        /// The Models prefix is resolved by searching outward from the enclosing namespaces, so it
        /// is not the Models.Settings namespace imported at the top of the file.
        /// </summary>
        Models.UiStates.ConnectionType ConnectionType { get; set; }

        string LastRunAppVersion { get; set; }

        bool ShowUpdateReleaseNotes { get; set; }

        bool AllowIncomingConnection { get; set; }

        bool AllowBackgroundProcesses { get; set; }

        string CurrentTheme { get; set; }

        bool IsThreatProtectionTurnOffByConnection { get; set; }

        string LastRunThreatProtectionVersion { get; set; }

        DateTime? ResetProtocolTime { get; set; }

        int ProtocolRetryCount { get; set; }

        ConnectionBehaviorOnAppExit ConnectionBehaviorOnAppExit { get; set; }

        string QuestionnaireCampaigns { get; set; }

        bool MeshnetTrafficRoutingDisclaimerShown { get; set; }

        string LastUsedLibmanglerVersion { get; set; }

        StringCollection FavoriteMeshnetPeers { get; set; }

        int DashboardConnectionPreferredPauseButtonOption { get; set; }

        bool ShowAffiliatesIntro { get; set; }

        string EvriLixTabTestGroup { get; set; }

        string OnboardingV2TestGroup { get; set; }

        string DashboardV2TestGroup { get; set; }

        bool ShouldConnectAfterStartup { get; set; }

        /// <summary>
        /// Upgrade, Save, Reload and Reset take no arguments and return void, so no result reaches
        /// the caller through a return value.
        /// </summary>
        void Upgrade();

        void Save();

        void Reload();

        void Reset();
    }
}
