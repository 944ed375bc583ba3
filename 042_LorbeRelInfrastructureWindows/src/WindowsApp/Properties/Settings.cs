// The app's stored settings (user.config), written for the main program's generated settings class
// that no part holds: one user-scoped setting per LorbeRel.Core ISettings member, plus the two
// connection-intent values and the user proxy values the settings profile and threat protection read.
using System;
using System.Collections.Specialized;
using System.Configuration;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;

namespace WindowsApp.Properties
{
    /// <summary>
    /// Each property is a thin typed view over the base class's string-keyed store: the getter
    /// casts or unboxes what the indexer returns, and the setter stores the value back. The key is
    /// nameof the property itself, so the setting name and the name written to user.config stay in
    /// step. Renaming a property also renames its stored key, and a value saved under the old name
    /// is then no longer loaded.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase, ISettings
    {
        /// <summary>
        /// Synchronized wraps the single instance so its members can be called from several
        /// threads. It returns the base type, hence the cast. Everyone using Default shares the
        /// same in-memory values, and changes reach user.config only when Save is called on it.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Application-scoped, so it is read from the application's configuration and has no
        /// setter. With no configured value it reads as the empty default.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateURI => (string)this[nameof(UpdateURI)];

        /// <summary>
        /// For each user-scoped setting below, the DefaultSettingValue text, converted to the
        /// property type, is what the property returns until a value is assigned or loaded from
        /// user.config. "" stays an empty string, "True" and "False" become booleans, and "0"
        /// becomes the integer zero.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateChannel
        {
            get => (string)this[nameof(UpdateChannel)];
            // Assigning through the indexer first raises SettingChanging, whose handlers can
            // cancel the change, and then PropertyChanged. Every setter in this class works the
            // same way.
            set => this[nameof(UpdateChannel)] = value;
        }

        /// <summary>
        /// Plain text with the default "udp". Nothing here limits it to known protocol names, so
        /// whatever is written is stored and returned unchanged.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("udp")]
        public string OvpnProtocol
        {
            get => (string)this[nameof(OvpnProtocol)];
            set => this[nameof(OvpnProtocol)] = value;
        }

        /// <summary>
        /// Also free text, so a value naming no known technology is still accepted and stored here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("OpenVPN")]
        public string VpnTechnology
        {
            get => (string)this[nameof(VpnTechnology)];
            set => this[nameof(VpnTechnology)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RenewalToken
        {
            get => (string)this[nameof(RenewalToken)];
            set => this[nameof(RenewalToken)] = value;
        }

        /// <summary>
        /// An enum setting: the type's converter turns the default "Auto" into the
        /// ConnectionProtocol member of that name, and stored values are written as member names.
        /// Renaming a member therefore stops this default and older stored values from converting.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Auto")]
        public ConnectionProtocol ConnectionProtocol
        {
            get => (ConnectionProtocol)this[nameof(ConnectionProtocol)];
            set => this[nameof(ConnectionProtocol)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Units
        {
            get => (string)this[nameof(Units)];
            set => this[nameof(Units)] = value;
        }

        /// <summary>
        /// The getter unboxes, so the stored object must be a bool. The typed setter guarantees
        /// that for values assigned through this property.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowNotifications
        {
            get => (bool)this[nameof(ShowNotifications)];
            set => this[nameof(ShowNotifications)] = value;
        }

        /// <summary>
        /// With these defaults, a fresh user.config reads AppFirstRun as true and WasAppFirstRun as
        /// false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool AppFirstRun
        {
            get => (bool)this[nameof(AppFirstRun)];
            set => this[nameof(AppFirstRun)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool WasAppFirstRun
        {
            get => (bool)this[nameof(WasAppFirstRun)];
            set => this[nameof(WasAppFirstRun)] = value;
        }

        /// <summary>
        /// AutoConnect and the AutoConnect selection strings below are separate settings. Nothing
        /// in this class checks that a selection exists when AutoConnect is true.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AutoConnect
        {
            get => (bool)this[nameof(AutoConnect)];
            set => this[nameof(AutoConnect)] = value;
        }

        /// <summary>
        /// Only the stored choice lives here; nothing in this class registers the app to run at
        /// sign-in.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool StartOnStartup
        {
            get => (bool)this[nameof(StartOnStartup)];
            set => this[nameof(StartOnStartup)] = value;
        }

        /// <summary>
        /// KillSwitch, InternetKillSwitch and InternetKillSwitchInFullMode are three independent
        /// flags, each false by default, and no combination is ruled out here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool KillSwitch
        {
            get => (bool)this[nameof(KillSwitch)];
            set => this[nameof(KillSwitch)] = value;
        }

        /// <summary>
        /// Starts as the empty string. No identifier is generated in this class, so whatever
        /// assigns this setting is its only source of a value.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DeviceID
        {
            get => (string)this[nameof(DeviceID)];
            set => this[nameof(DeviceID)] = value;
        }

        /// <summary>
        /// The selection settings are stored as single strings. Any list or structure inside them
        /// is encoded and decoded by their readers, not here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SelectedAutoConnectTypes
        {
            get => (string)this[nameof(SelectedAutoConnectTypes)];
            set => this[nameof(SelectedAutoConnectTypes)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AutoConnectQuery
        {
            get => (string)this[nameof(AutoConnectQuery)];
            set => this[nameof(AutoConnectQuery)] = value;
        }

        /// <summary>
        /// AutoConnectFastest is another independent flag. It can be true while the selection
        /// strings are non-empty, and this class does not decide which one wins.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AutoConnectFastest
        {
            get => (bool)this[nameof(AutoConnectFastest)];
            set => this[nameof(AutoConnectFastest)] = value;
        }

        /// <summary>
        /// Marked Obsolete, so any use compiles with a warning. It is still a declared user-scoped
        /// setting, though, and is loaded and saved with the others.
        /// </summary>
        [Obsolete]
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SelectedAutoConnectType
        {
            get => (string)this[nameof(SelectedAutoConnectType)];
            set => this[nameof(SelectedAutoConnectType)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AutoConnectPrimarySelection
        {
            get => (string)this[nameof(AutoConnectPrimarySelection)];
            set => this[nameof(AutoConnectPrimarySelection)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AutoConnectSecondarySelection
        {
            get => (string)this[nameof(AutoConnectSecondarySelection)];
            set => this[nameof(AutoConnectSecondarySelection)] = value;
        }

        /// <summary>
        /// AutoConnectTarget and AutoConnectMode are stored as plain strings; no enum or value list
        /// limits them here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AutoConnectTarget
        {
            get => (string)this[nameof(AutoConnectTarget)];
            set => this[nameof(AutoConnectTarget)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AutoConnectMode
        {
            get => (string)this[nameof(AutoConnectMode)];
            set => this[nameof(AutoConnectMode)] = value;
        }

        /// <summary>
        /// UseCustomDns and DnsHosts are separate settings: turning the flag on does not require
        /// DnsHosts to be non-empty.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseCustomDns
        {
            get => (bool)this[nameof(UseCustomDns)];
            set => this[nameof(UseCustomDns)] = value;
        }

        /// <summary>
        /// Serialized with XmlSerializer rather than a string converter, so the stored form is the
        /// XML of WindowPlacement's public members. It has no default text.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public WindowPlacement WindowPlacement
        {
            get => (WindowPlacement)this[nameof(WindowPlacement)];
            set => this[nameof(WindowPlacement)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool StartMinimized
        {
            get => (bool)this[nameof(StartMinimized)];
            set => this[nameof(StartMinimized)] = value;
        }

        /// <summary>
        /// DnsHosts is a single string, so several hosts share one value, in whatever format its
        /// readers split on.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DnsHosts
        {
            get => (string)this[nameof(DnsHosts)];
            set => this[nameof(DnsHosts)] = value;
        }

        /// <summary>
        /// CyberSec is the on/off flag, and CyberSecHosts is the host list stored beside it. This
        /// class does not keep the two in sync.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CyberSec
        {
            get => (bool)this[nameof(CyberSec)];
            set => this[nameof(CyberSec)] = value;
        }

        /// <summary>
        /// Stored as XML like the other collections here; unlike the scalar settings, it has no
        /// default text.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public StringCollection CyberSecHosts
        {
            get => (StringCollection)this[nameof(CyberSecHosts)];
            set => this[nameof(CyberSecHosts)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string KillSwitchApps
        {
            get => (string)this[nameof(KillSwitchApps)];
            set => this[nameof(KillSwitchApps)] = value;
        }

        /// <summary>
        /// Recent servers are kept as one string, unlike the int array used for favourites, so its
        /// format is set entirely by its readers and writers.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RecentServers
        {
            get => (string)this[nameof(RecentServers)];
            set => this[nameof(RecentServers)] = value;
        }

        /// <summary>
        /// An int array kept as XML, with each element written as its own XML element, so the order
        /// of the IDs is kept across saves.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public int[] FavoriteServersIds
        {
            get => (int[])this[nameof(FavoriteServersIds)];
            set => this[nameof(FavoriteServersIds)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool InternetKillSwitch
        {
            get => (bool)this[nameof(InternetKillSwitch)];
            set => this[nameof(InternetKillSwitch)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool InternetKillSwitchInFullMode
        {
            get => (bool)this[nameof(InternetKillSwitchInFullMode)];
            set => this[nameof(InternetKillSwitchInFullMode)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool LocalNetworkBlock
        {
            get => (bool)this[nameof(LocalNetworkBlock)];
            set => this[nameof(LocalNetworkBlock)] = value;
        }

        /// <summary>
        /// No default text. The nullable cast turns an absent value into null instead of throwing,
        /// so readers must handle null.
        /// </summary>
        [UserScopedSetting]
        public DateTime? UserSynchronizationTime
        {
            get => (DateTime?)this[nameof(UserSynchronizationTime)];
            set => this[nameof(UserSynchronizationTime)] = value;
        }

        /// <summary>
        /// The false default makes a fresh profile read as "prompt not shown".
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool MobilePromptShown
        {
            get => (bool)this[nameof(MobilePromptShown)];
            set => this[nameof(MobilePromptShown)] = value;
        }

        /// <summary>
        /// A custom collection saved as XML, so PeriodicTasksTimesCollection must stay
        /// XML-serializable for the saved form to be read back.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public PeriodicTasksTimesCollection PeriodicTasksTimes
        {
            get => (PeriodicTasksTimesCollection)this[nameof(PeriodicTasksTimes)];
            set => this[nameof(PeriodicTasksTimes)] = value;
        }

        /// <summary>
        /// Empty by default like DeviceID; no value is created here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UniqueUserAppId
        {
            get => (string)this[nameof(UniqueUserAppId)];
            set => this[nameof(UniqueUserAppId)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsWifiSecIntroduced
        {
            get => (bool)this[nameof(IsWifiSecIntroduced)];
            set => this[nameof(IsWifiSecIntroduced)] = value;
        }

        /// <summary>
        /// False by default, so until a value is stored this reads as not permitted.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CanSendAnonymousData
        {
            get => (bool)this[nameof(CanSendAnonymousData)];
            set => this[nameof(CanSendAnonymousData)] = value;
        }

        /// <summary>
        /// Another StringCollection. A network name appears in it as many times as it was added,
        /// since nothing here removes duplicates.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public StringCollection TrustedWifiNetworks
        {
            get => (StringCollection)this[nameof(TrustedWifiNetworks)];
            set => this[nameof(TrustedWifiNetworks)] = value;
        }

        /// <summary>
        /// SuccessfullyConnectedToVPN and UserHasConnectedToVpn are two distinct settings under
        /// different keys; writing one does not update the other.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SuccessfullyConnectedToVPN
        {
            get => (bool)this[nameof(SuccessfullyConnectedToVPN)];
            set => this[nameof(SuccessfullyConnectedToVPN)] = value;
        }

        /// <summary>
        /// Returns the empty string until a culture name is stored, and the name is not checked as
        /// a valid culture here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LocalizationCulture
        {
            get => (string)this[nameof(LocalizationCulture)];
            set => this[nameof(LocalizationCulture)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsSplitTunnelingEnabled
        {
            get => (bool)this[nameof(IsSplitTunnelingEnabled)];
            set => this[nameof(IsSplitTunnelingEnabled)] = value;
        }

        /// <summary>
        /// Kept as text with the default "VpnDisabledForApps" rather than as an enum, so a misspelt
        /// mode is stored without complaint.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("VpnDisabledForApps")]
        public string SplitTunnelingMode
        {
            get => (string)this[nameof(SplitTunnelingMode)];
            set => this[nameof(SplitTunnelingMode)] = value;
        }

        /// <summary>
        /// SplitTunnelingApps, like KillSwitchApps, is one string; how the apps are separated
        /// inside it is up to its readers.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SplitTunnelingApps
        {
            get => (string)this[nameof(SplitTunnelingApps)];
            set => this[nameof(SplitTunnelingApps)] = value;
        }

        /// <summary>
        /// Each threat protection switch below is its own flag, false by default. Turning on
        /// ThreatProtectionEnabled does not change the web, file or vulnerability flags.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ThreatProtectionEnabled
        {
            get => (bool)this[nameof(ThreatProtectionEnabled)];
            set => this[nameof(ThreatProtectionEnabled)] = value;
        }

        /// <summary>
        /// FileProtectionEnabled and ThreatProtectionFileProtectionEnabled are different keys with
        /// their own stored values; neither mirrors the other.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool FileProtectionEnabled
        {
            get => (bool)this[nameof(FileProtectionEnabled)];
            set => this[nameof(FileProtectionEnabled)] = value;
        }

        /// <summary>
        /// An integer parsed from "0". No range is enforced here, so negative or large zoom levels
        /// are stored as given.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SavedZoomLevel
        {
            get => (int)this[nameof(SavedZoomLevel)];
            set => this[nameof(SavedZoomLevel)] = value;
        }

        /// <summary>
        /// Stored as text; any parsing of the position is done by its readers.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastFocusedMapItemPosition
        {
            get => (string)this[nameof(LastFocusedMapItemPosition)];
            set => this[nameof(LastFocusedMapItemPosition)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool FilesDeepScanEnabled
        {
            get => (bool)this[nameof(FilesDeepScanEnabled)];
            set => this[nameof(FilesDeepScanEnabled)] = value;
        }

        /// <summary>
        /// The four OnFirstTimeUse flags each start false and are read and written independently.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool TrackingUrlsEnabledOnFirstTimeTPUse
        {
            get => (bool)this[nameof(TrackingUrlsEnabledOnFirstTimeTPUse)];
            set => this[nameof(TrackingUrlsEnabledOnFirstTimeTPUse)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PreemptiveScanEnabledOnFirstTimeUse
        {
            get => (bool)this[nameof(PreemptiveScanEnabledOnFirstTimeUse)];
            set => this[nameof(PreemptiveScanEnabledOnFirstTimeUse)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ScamDetectionEnabledOnFirstTimeUse
        {
            get => (bool)this[nameof(ScamDetectionEnabledOnFirstTimeUse)];
            set => this[nameof(ScamDetectionEnabledOnFirstTimeUse)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool TLSNotificationsEnabledOnFirstTimeUse
        {
            get => (bool)this[nameof(TLSNotificationsEnabledOnFirstTimeUse)];
            set => this[nameof(TLSNotificationsEnabledOnFirstTimeUse)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CookiesConsentHiderWasUsedBeforeDisabling
        {
            get => (bool)this[nameof(CookiesConsentHiderWasUsedBeforeDisabling)];
            set => this[nameof(CookiesConsentHiderWasUsedBeforeDisabling)] = value;
        }

        /// <summary>
        /// The Expanded flags and their ForTheFirstTime partners are separate booleans, all false
        /// in a fresh profile.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AreWebProtectionSettingsExpanded
        {
            get => (bool)this[nameof(AreWebProtectionSettingsExpanded)];
            set => this[nameof(AreWebProtectionSettingsExpanded)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AreWebProtectionSettingsExpandedForTheFirstTime
        {
            get => (bool)this[nameof(AreWebProtectionSettingsExpandedForTheFirstTime)];
            set => this[nameof(AreWebProtectionSettingsExpandedForTheFirstTime)] = value;
        }

        /// <summary>
        /// The pause button preferences are plain ints with a default of 0. Which choice each
        /// number stands for is decided by the code that reads them.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int WebProtectionPreferedPauseButtonOption
        {
            get => (int)this[nameof(WebProtectionPreferedPauseButtonOption)];
            set => this[nameof(WebProtectionPreferedPauseButtonOption)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int FileProtectionPreferedPauseButtonOption
        {
            get => (int)this[nameof(FileProtectionPreferedPauseButtonOption)];
            set => this[nameof(FileProtectionPreferedPauseButtonOption)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AreFileProtectionSettingsExpanded
        {
            get => (bool)this[nameof(AreFileProtectionSettingsExpanded)];
            set => this[nameof(AreFileProtectionSettingsExpanded)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AreFileProtectionSettingsExpandedForTheFirstTime
        {
            get => (bool)this[nameof(AreFileProtectionSettingsExpandedForTheFirstTime)];
            set => this[nameof(AreFileProtectionSettingsExpandedForTheFirstTime)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ThreatProtectionIntroShowed
        {
            get => (bool)this[nameof(ThreatProtectionIntroShowed)];
            set => this[nameof(ThreatProtectionIntroShowed)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ThreatProtectionWebProtectionEnabled
        {
            get => (bool)this[nameof(ThreatProtectionWebProtectionEnabled)];
            set => this[nameof(ThreatProtectionWebProtectionEnabled)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ThreatProtectionFileProtectionEnabled
        {
            get => (bool)this[nameof(ThreatProtectionFileProtectionEnabled)];
            set => this[nameof(ThreatProtectionFileProtectionEnabled)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ThreatProtectionVulnerabilityDetectionEnabled
        {
            get => (bool)this[nameof(ThreatProtectionVulnerabilityDetectionEnabled)];
            set => this[nameof(ThreatProtectionVulnerabilityDetectionEnabled)] = value;
        }

        /// <summary>
        /// Like the other DateTime? settings, an unset value comes back as null through the
        /// nullable cast, and readers must allow for that.
        /// </summary>
        [UserScopedSetting]
        public DateTime? ThreatProtectionLastVulnerabilityCheckTime
        {
            get => (DateTime?)this[nameof(ThreatProtectionLastVulnerabilityCheckTime)];
            set => this[nameof(ThreatProtectionLastVulnerabilityCheckTime)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string VulnerabilityDetectionAppsHistory
        {
            get => (string)this[nameof(VulnerabilityDetectionAppsHistory)];
            set => this[nameof(VulnerabilityDetectionAppsHistory)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ThreatProtectionVulnerabilityDetectionSettingsMigrated
        {
            get => (bool)this[nameof(ThreatProtectionVulnerabilityDetectionSettingsMigrated)];
            set => this[nameof(ThreatProtectionVulnerabilityDetectionSettingsMigrated)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ThreatProtectionDeepScanFeatureUserNotified
        {
            get => (bool)this[nameof(ThreatProtectionDeepScanFeatureUserNotified)];
            set => this[nameof(ThreatProtectionDeepScanFeatureUserNotified)] = value;
        }

        /// <summary>
        /// Kept apart from IsMeshnetEnabled; setting either flag leaves the other unchanged.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool WebProtectionDisabledByMeshnet
        {
            get => (bool)this[nameof(WebProtectionDisabledByMeshnet)];
            set => this[nameof(WebProtectionDisabledByMeshnet)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsMeshnetEnabled
        {
            get => (bool)this[nameof(IsMeshnetEnabled)];
            set => this[nameof(IsMeshnetEnabled)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsMeshnetLearnMoreExpanded
        {
            get => (bool)this[nameof(IsMeshnetLearnMoreExpanded)];
            set => this[nameof(IsMeshnetLearnMoreExpanded)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsMagicDnsPrimary
        {
            get => (bool)this[nameof(IsMagicDnsPrimary)];
            set => this[nameof(IsMagicDnsPrimary)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsMeshnetSentReceivedFiles
        {
            get => (bool)this[nameof(IsMeshnetSentReceivedFiles)];
            set => this[nameof(IsMeshnetSentReceivedFiles)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsMeshnetWindowsContextMenuEnabled
        {
            get => (bool)this[nameof(IsMeshnetWindowsContextMenuEnabled)];
            set => this[nameof(IsMeshnetWindowsContextMenuEnabled)] = value;
        }

        /// <summary>
        /// BreachScannerEnabled and DarkWebMonitorEnabled are independent flags, both false by
        /// default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool BreachScannerEnabled
        {
            get => (bool)this[nameof(BreachScannerEnabled)];
            set => this[nameof(BreachScannerEnabled)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DarkWebMonitorEnabled
        {
            get => (bool)this[nameof(DarkWebMonitorEnabled)];
            set => this[nameof(DarkWebMonitorEnabled)] = value;
        }

        /// <summary>
        /// Free text stored beside the DarkWebMonitorEnabled flag; the two are stored and changed
        /// separately.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DarkWebMonitorEnabledMetaState
        {
            get => (string)this[nameof(DarkWebMonitorEnabledMetaState)];
            set => this[nameof(DarkWebMonitorEnabledMetaState)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UserHasConnectedToVpn
        {
            get => (bool)this[nameof(UserHasConnectedToVpn)];
            set => this[nameof(UserHasConnectedToVpn)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool OnboardingCompleted
        {
            get => (bool)this[nameof(OnboardingCompleted)];
            set => this[nameof(OnboardingCompleted)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AutoProtocolChangeShown
        {
            get => (bool)this[nameof(AutoProtocolChangeShown)];
            set => this[nameof(AutoProtocolChangeShown)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ConnectionQuery
        {
            get => (string)this[nameof(ConnectionQuery)];
            set => this[nameof(ConnectionQuery)] = value;
        }

        /// <summary>
        /// The type is written out in full. The default "Country" must name a member of that enum
        /// for the default to convert.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Country")]
        public LorbeRel.Core.Models.UiStates.ConnectionType ConnectionType
        {
            get => (LorbeRel.Core.Models.UiStates.ConnectionType)this[nameof(ConnectionType)];
            set => this[nameof(ConnectionType)] = value;
        }

        /// <summary>
        /// Empty by default. The stored text is whatever version string its writer assigns, and it
        /// is not parsed here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastRunAppVersion
        {
            get => (string)this[nameof(LastRunAppVersion)];
            set => this[nameof(LastRunAppVersion)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowUpdateReleaseNotes
        {
            get => (bool)this[nameof(ShowUpdateReleaseNotes)];
            set => this[nameof(ShowUpdateReleaseNotes)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AllowIncomingConnection
        {
            get => (bool)this[nameof(AllowIncomingConnection)];
            set => this[nameof(AllowIncomingConnection)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AllowBackgroundProcesses
        {
            get => (bool)this[nameof(AllowBackgroundProcesses)];
            set => this[nameof(AllowBackgroundProcesses)] = value;
        }

        /// <summary>
        /// A fresh profile reads an empty theme name, and theme names are not checked here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CurrentTheme
        {
            get => (string)this[nameof(CurrentTheme)];
            set => this[nameof(CurrentTheme)] = value;
        }

        /// <summary>
        /// Another plain flag, false by default. Whether threat protection is actually on is held
        /// in the separate ThreatProtection flags.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsThreatProtectionTurnOffByConnection
        {
            get => (bool)this[nameof(IsThreatProtectionTurnOffByConnection)];
            set => this[nameof(IsThreatProtectionTurnOffByConnection)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastRunThreatProtectionVersion
        {
            get => (string)this[nameof(LastRunThreatProtectionVersion)];
            set => this[nameof(LastRunThreatProtectionVersion)] = value;
        }

        /// <summary>
        /// ResetProtocolTime and ProtocolRetryCount are separate values; the count does not reset
        /// by itself when the time is set or cleared.
        /// </summary>
        [UserScopedSetting]
        public DateTime? ResetProtocolTime
        {
            get => (DateTime?)this[nameof(ResetProtocolTime)];
            set => this[nameof(ResetProtocolTime)] = value;
        }

        /// <summary>
        /// Starts at 0, and this class applies no upper limit.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ProtocolRetryCount
        {
            get => (int)this[nameof(ProtocolRetryCount)];
            set => this[nameof(ProtocolRetryCount)] = value;
        }

        /// <summary>
        /// The default "Ask" must name a ConnectionBehaviorOnAppExit member, as with the other enum
        /// defaults.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Ask")]
        public ConnectionBehaviorOnAppExit ConnectionBehaviorOnAppExit
        {
            get => (ConnectionBehaviorOnAppExit)this[nameof(ConnectionBehaviorOnAppExit)];
            set => this[nameof(ConnectionBehaviorOnAppExit)] = value;
        }

        /// <summary>
        /// Campaign data is held in a single string, and its structure is defined wherever it is
        /// serialized.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string QuestionnaireCampaigns
        {
            get => (string)this[nameof(QuestionnaireCampaigns)];
            set => this[nameof(QuestionnaireCampaigns)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool MeshnetTrafficRoutingDisclaimerShown
        {
            get => (bool)this[nameof(MeshnetTrafficRoutingDisclaimerShown)];
            set => this[nameof(MeshnetTrafficRoutingDisclaimerShown)] = value;
        }

        /// <summary>
        /// Version text is stored as given and stays empty until first assigned.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastUsedLibmanglerVersion
        {
            get => (string)this[nameof(LastUsedLibmanglerVersion)];
            set => this[nameof(LastUsedLibmanglerVersion)] = value;
        }

        /// <summary>
        /// Meshnet favourites are an XML-serialized StringCollection, kept apart from the integer
        /// FavoriteServersIds.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public StringCollection FavoriteMeshnetPeers
        {
            get => (StringCollection)this[nameof(FavoriteMeshnetPeers)];
            set => this[nameof(FavoriteMeshnetPeers)] = value;
        }

        /// <summary>
        /// Uses the same int scheme as the other pause button options, with a default of 0.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DashboardConnectionPreferredPauseButtonOption
        {
            get => (int)this[nameof(DashboardConnectionPreferredPauseButtonOption)];
            set => this[nameof(DashboardConnectionPreferredPauseButtonOption)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowAffiliatesIntro
        {
            get => (bool)this[nameof(ShowAffiliatesIntro)];
            set => this[nameof(ShowAffiliatesIntro)] = value;
        }

        /// <summary>
        /// The three TestGroup strings start empty and keep whatever group name is assigned.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string EvriLixTabTestGroup
        {
            get => (string)this[nameof(EvriLixTabTestGroup)];
            set => this[nameof(EvriLixTabTestGroup)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OnboardingV2TestGroup
        {
            get => (string)this[nameof(OnboardingV2TestGroup)];
            set => this[nameof(OnboardingV2TestGroup)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DashboardV2TestGroup
        {
            get => (string)this[nameof(DashboardV2TestGroup)];
            set => this[nameof(DashboardV2TestGroup)] = value;
        }

        /// <summary>
        /// With the false default, a fresh profile reads as not set to connect after startup, and
        /// this class never clears the flag on its own.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShouldConnectAfterStartup
        {
            get => (bool)this[nameof(ShouldConnectAfterStartup)];
            set => this[nameof(ShouldConnectAfterStartup)] = value;
        }

        /// <summary>
        /// The defaults "Any" and "QuickConnect" must stay valid member names of ServerGroup and
        /// ConnectionIntentType, or the defaults no longer convert.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Any")]
        public ServerGroup ConnectionIntentGroup
        {
            get => (ServerGroup)this[nameof(ConnectionIntentGroup)];
            set => this[nameof(ConnectionIntentGroup)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("QuickConnect")]
        public ConnectionIntentType ConnectionIntentType
        {
            get => (ConnectionIntentType)this[nameof(ConnectionIntentType)];
            set => this[nameof(ConnectionIntentType)] = value;
        }

        /// <summary>
        /// UserProxyValue and UserProxyEnabled are written independently. Nothing here stops
        /// UserProxyEnabled from being true while UserProxyValue is still the empty default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserProxyValue
        {
            get => (string)this[nameof(UserProxyValue)];
            set => this[nameof(UserProxyValue)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UserProxyEnabled
        {
            get => (bool)this[nameof(UserProxyEnabled)];
            set => this[nameof(UserProxyEnabled)] = value;
        }
    }
}
