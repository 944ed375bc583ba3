/*
 * Carries every client setting as one mutable object with public get/set properties and no
 * behaviour of its own. Collection properties start as empty arrays or lists, so code reading a
 * fresh instance can enumerate them without null checks, while strings, queries and most other
 * reference values start as null. Nullable DateTime and PointDouble properties use null for a
 * value never recorded. Enum properties start at their first declared member unless an initializer
 * here says otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Models.Map;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.Models.UserJourney;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// The client's settings as one object: what the settings store holds, with the stored text of
/// lists, queries and positions already turned into their types (see NetApplicationSettingsRepository).
/// </summary>
public class SettingsDto
{
    public string UpdateURI { get; set; }
    public string UpdateChannel { get; set; }
    public string OvpnProtocol { get; set; }
    public ConnectionProtocol ConnectionProtocol { get; set; }
    public string Units { get; set; }
    public bool ShowNotifications { get; set; }
    public bool AppFirstRun { get; set; }
    public bool WasAppFirstRun { get; set; }
    public bool AutoConnect { get; set; }
    public bool StartOnStartup { get; set; }
    public bool KillSwitch { get; set; }
    public string DeviceID { get; set; }
    /// <summary>
    /// Empty array by default; assigning null through the setter replaces it, so the no-null start
    /// holds only until a setter is used.
    /// </summary>
    public AutoConnectType[] SelectedAutoConnectTypes { get; set; } = Array.Empty<AutoConnectType>();
    /// <summary>
    /// Null until a query is stored; ConnectionQuery and PreferredLocationQuery below start the
    /// same way.
    /// </summary>
    public VpnServerQuery AutoConnectQuery { get; set; }
    public bool AutoConnectFastest { get; set; }
    public string SelectedAutoConnectType { get; set; }
    public string AutoConnectPrimarySelection { get; set; }
    public string AutoConnectSecondarySelection { get; set; }
    public string AutoConnectTarget { get; set; }
    public string AutoConnectMode { get; set; }
    public bool UseCustomDns { get; set; }
    public WindowPlacement WindowPlacement { get; set; }
    public bool StartMinimized { get; set; }
    public string DnsHosts { get; set; }
    public bool CyberSec { get; set; }
    /// <summary>
    /// An array, so changing the hosts means assigning a whole new array.
    /// </summary>
    public string[] CyberSecHosts { get; set; } = Array.Empty<string>();
    /// <summary>
    /// KillSwitchApps and SplitTunnelingApps are separate lists of the same AppInfo type; nothing
    /// in this class copies an app from one to the other.
    /// </summary>
    public List<AppInfo> KillSwitchApps { get; set; } = new();
    /// <summary>
    /// Typed as IList, so a setter may store any IList; the default is an empty List that accepts
    /// Add.
    /// </summary>
    public IList<StoredRecent> RecentServers { get; set; } = new List<StoredRecent>();
    /// <summary>
    /// Held apart from FavoriteServerIds further down; the two arrays are not linked here, so each
    /// is read and written on its own.
    /// </summary>
    public int[] FavoriteServersIds { get; set; } = Array.Empty<int>();
    public bool InternetKillSwitch { get; set; }
    public bool InternetKillSwitchInFullMode { get; set; }
    public bool LocalNetworkBlock { get; set; }
    /// <summary>
    /// Null means no synchronization time has been stored.
    /// </summary>
    public DateTime? UserSynchronizationTime { get; set; }
    public bool MobilePromptShown { get; set; }
    /// <summary>
    /// No initializer, so null until set, unlike the collection properties above.
    /// </summary>
    public PeriodicTasksTimesCollection PeriodicTasksTimes { get; set; }
    public string UniqueUserAppId { get; set; }
    public bool IsWifiSecIntroduced { get; set; }
    public bool CanSendAnonymousData { get; set; }
    public List<string> TrustedWifiNetworks { get; set; } = new();
    public bool SuccessfullyConnectedToVPN { get; set; }
    public string LocalizationCulture { get; set; }
    public bool IsSplitTunnelingEnabled { get; set; }
    /// <summary>
    /// Starts at VpnDisabledForApps instead of the enum's first member, so a new instance already
    /// carries that mode.
    /// </summary>
    public SplitTunnelingMode SplitTunnelingMode { get; set; } = SplitTunnelingMode.VpnDisabledForApps;
    public List<AppInfo> SplitTunnelingApps { get; set; } = new();
    public bool ThreatProtectionEnabled { get; set; }
    public bool FileProtectionEnabled { get; set; }
    public int SavedZoomLevel { get; set; }
    /// <summary>
    /// Nullable, so null stands for no remembered position and stays distinct from a stored
    /// position at 0,0.
    /// </summary>
    public PointDouble? LastFocusedMapItemPosition { get; set; }
    public bool FilesDeepScanEnabled { get; set; }
    public bool TrackingUrlsEnabledOnFirstTimeTPUse { get; set; }
    public bool PreemptiveScanEnabledOnFirstTimeUse { get; set; }
    public bool ScamDetectionEnabledOnFirstTimeUse { get; set; }
    public bool TLSNotificationsEnabledOnFirstTimeUse { get; set; }
    public bool CookiesConsentHiderWasUsedBeforeDisabling { get; set; }
    public bool AreWebProtectionSettingsExpanded { get; set; }
    public bool AreWebProtectionSettingsExpandedForTheFirstTime { get; set; }
    /// <summary>
    /// A plain int that starts at zero; the other pause button options, ProtocolRetryCount, the
    /// shown count and DefaultConnectionPauseTime start the same way.
    /// </summary>
    public int WebProtectionPreferedPauseButtonOption { get; set; }
    public int FileProtectionPreferedPauseButtonOption { get; set; }
    public bool AreFileProtectionSettingsExpanded { get; set; }
    public bool AreFileProtectionSettingsExpandedForTheFirstTime { get; set; }
    public bool ThreatProtectionIntroShowed { get; set; }
    public bool ThreatProtectionWebProtectionEnabled { get; set; }
    public bool ThreatProtectionFileProtectionEnabled { get; set; }
    public bool ThreatProtectionVulnerabilityDetectionEnabled { get; set; }
    /// <summary>
    /// Null until a vulnerability check time is stored.
    /// </summary>
    public DateTime? ThreatProtectionLastVulnerabilityCheckTime { get; set; }
    public string VulnerabilityDetectionAppsHistory { get; set; }
    public bool ThreatProtectionVulnerabilityDetectionSettingsMigrated { get; set; }
    public bool ThreatProtectionDeepScanFeatureUserNotified { get; set; }
    public bool WebProtectionDisabledByMeshnet { get; set; }
    public bool IsMeshnetEnabled { get; set; }
    public bool IsMeshnetLearnMoreExpanded { get; set; }
    public bool IsMagicDnsPrimary { get; set; }
    public bool IsMeshnetSentReceivedFiles { get; set; }
    public bool IsMeshnetWindowsContextMenuEnabled { get; set; }
    public bool BreachScannerEnabled { get; set; }
    public bool DarkWebMonitorEnabled { get; set; }
    /// <summary>
    /// Fully qualified because a second DarkWebMonitorEnabledMetaState type, from the
    /// UcpDarkWebMonitor namespace, is used for UcpDarkWebMonitorEnabledMetaState below.
    /// </summary>
    public LorbeRel.Core.Models.DarkWebMonitor.DarkWebMonitorEnabledMetaState DarkWebMonitorEnabledMetaState { get; set; }
    public bool UserHasConnectedToVpn { get; set; }
    public bool OnboardingCompleted { get; set; }
    public bool AutoProtocolChangeShown { get; set; }
    public VpnServerQuery ConnectionQuery { get; set; }
    public UiStates.ConnectionType ConnectionType { get; set; }
    public string LastRunAppVersion { get; set; }
    public bool ShowUpdateReleaseNotes { get; set; }
    public bool AllowIncomingConnection { get; set; }
    public bool AllowBackgroundProcesses { get; set; }
    public string CurrentTheme { get; set; }
    public bool IsThreatProtectionTurnOffByConnection { get; set; }
    public string LastRunThreatProtectionVersion { get; set; }
    /// <summary>
    /// Null when no reset time is stored.
    /// </summary>
    public DateTime? ResetProtocolTime { get; set; }
    public int ProtocolRetryCount { get; set; }
    public ConnectionBehaviorOnAppExit ConnectionBehaviorOnAppExit { get; set; }
    /// <summary>
    /// Empty array by default, like the other array properties.
    /// </summary>
    public QuestionnaireCampaign[] QuestionnaireCampaigns { get; set; } = Array.Empty<QuestionnaireCampaign>();
    public bool MeshnetTrafficRoutingDisclaimerShown { get; set; }
    public string LastUsedLibmanglerVersion { get; set; }
    public string[] FavoriteMeshnetPeers { get; set; } = Array.Empty<string>();
    public int DashboardConnectionPreferredPauseButtonOption { get; set; }
    public bool ShowAffiliatesIntro { get; set; }
    public string EvriLixTabTestGroup { get; set; }
    public string OnboardingV2TestGroup { get; set; }
    public string DashboardV2TestGroup { get; set; }
    public bool ShouldConnectAfterStartup { get; set; }
    public VpnProtocol VpnProtocol { get; set; }
    public VpnTechnology VpnTechnology { get; set; }
    /// <summary>
    /// Exposed as IReadOnlyList, so callers can't add through this interface and replace the whole
    /// list to change it; the default is an empty List.
    /// </summary>
    public IReadOnlyList<string> CustomDnsHosts { get; set; } = new List<string>();
    public int[] FavoriteServerIds { get; set; } = Array.Empty<int>();
    public bool UseRecommendedProtocol { get; set; }
    public bool CustomDnsServersEnabled { get; set; }
    public bool IsMeshnetWindowsMultiUserTurnOffEnabled { get; set; }
    public string CurrentMeshnetDownloadsLocation { get; set; }
    public bool PostQuantumCryptographyEnabled { get; set; }
    public bool LeapWalkthroughFeatureDisclaimerEnabled { get; set; }
    public ServerGroup ConnectionIntentGroup { get; set; }
    public ConnectionIntentType ConnectionIntentType { get; set; }
    public string UserProxyValue { get; set; }
    public bool UserProxyEnabled { get; set; }
    public bool SecurityScoreWizardCompleted { get; set; }
    public string RenewalToken { get; set; }
    public bool IsMeshnetTurnOffByConnection { get; set; }
    public bool DedicatedIpUpsellBannerShown { get; set; }
    public bool WasVpnConnectionTrustPilotVisited { get; set; }
    /// <summary>
    /// The Ucp variant of the meta state, kept apart from DarkWebMonitorEnabledMetaState above.
    /// </summary>
    public LorbeRel.Core.Models.UcpDarkWebMonitor.DarkWebMonitorEnabledMetaState UcpDarkWebMonitorEnabledMetaState { get; set; }
    public bool UcpDarkWebMonitorEnabled { get; set; }
    public bool ShowUpsellSailyBanner { get; set; }
    public bool ShowUpdateRestartNotifications { get; set; }
    public bool SecurityScoreFeatureUserNotified { get; set; }
    public RestartState RestartState { get; set; }
    public VpnServerQuery PreferredLocationQuery { get; set; }
    public bool MeshnetOnboardingCompleted { get; set; }
    public string LatestDownloadedUpdateVersion { get; set; }
    /// <summary>
    /// Null until a reboot-required notification time is stored.
    /// </summary>
    public DateTime? LastRebootRequiredNotificationTime { get; set; }
    public bool IsFastestChosenForPreferredLocation { get; set; }
    public bool IntroductionPopupWasShown { get; set; }
    public bool IntroductionPopupEnabledToShow { get; set; }
    public int IndiaDiscontinuationInAppNotificationShownCount { get; set; }
    public bool FileSharingDownloadsLocationBannerShown { get; set; }
    public int DefaultConnectionPauseTime { get; set; }
    public bool DedicatedIpUpsellBannerClosed { get; set; }
    public bool ConnectAfterSnoozeFlag { get; set; }
    public bool ThreatProtectionShowFeatureNotificationBar { get; set; }
}
