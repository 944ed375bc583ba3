/*
 * Holds feature switches and tuning values as a flat set with public setters and no logic.
 * Configuration binding fills it by property name, so a key takes effect only if it matches a
 * property. No property has an initializer, so a missing key leaves a bool false, an int 0 and a
 * string null.
 */
namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// The client's feature switches and tunables, bound from the configuration (the embedded defaults
/// overridden by the downloaded feature config).
/// </summary>
public class LorbeRelFeatureConfig
{
    /// <summary>
    /// Every bool defaults to false, so a flag whose key is missing from both sources is false.
    /// </summary>
    public bool AppDeprecated { get; set; }
    public bool CalroRioTlsHandshakeProbeEnabled { get; set; }
    public bool DedicatedIPNewUpsellEnabled { get; set; }
    public bool DedicatedIPUpsellBannerEnabled { get; set; }
    public bool DeeplinkOriginValidationEnabled { get; set; }
    public bool DeviceTimeSyncProbeEnabled { get; set; }
    /// <summary>
    /// The string properties have no default and are null when unset, despite their non-nullable
    /// type, so readers must handle null.
    /// </summary>
    public string DeviceTimeSyncProbeNtpServer { get; set; }
    /// <summary>
    /// Held as one string, not a list.
    /// </summary>
    public string DisabledLanguages { get; set; }
    public bool DnsResolveProbeEnabled { get; set; }
    public bool EncryptedDnsEnabled { get; set; }
    public bool EncryptedDnsUseEch { get; set; }
    public bool FendatoEnabled { get; set; }
    public bool FendatoWorkerEnabled { get; set; }
    public bool IsAuroraLoginScreenEnabled { get; set; }
    public bool IsDashboardV3Enabled { get; set; }
    public bool IsDashboardV3IntroductionPopupEnabled { get; set; }
    public bool IsDefaultRegisterFlowEnabled { get; set; }
    public bool IsKillSwitchLiteEnabled { get; set; }
    public bool IsLeapDashboardEnabled { get; set; }
    public bool IsLeapFeatureDisclaimerEnabled { get; set; }
    public bool IsLeapOnboardingEnabled { get; set; }
    public bool IsLoginNoNetBannerEnabled { get; set; }
    public bool IsMainNavigationViewEnabled { get; set; }
    public bool IsMelranexEndpointCheckV2NoNetCheckEnabled { get; set; }
    public bool IsOnboardingPromotionalEnabled { get; set; }
    public bool IsOnboardingWithQuestionnaireEnabled { get; set; }
    public bool IsQuickConnectDependentOnPreferredLocation { get; set; }
    public bool IsTelioCriticalEventHandlingEnabled { get; set; }
    public bool IsVpnConnectionFeedbackFormEnabled { get; set; }
    /// <summary>
    /// The feedback form values are plain ints that bind to 0 when absent, and nothing here checks
    /// their range.
    /// </summary>
    public int VpnConnectionFeedbackFormIntervalDays { get; set; }
    public int VpnConnectionFeedbackFormFirstPromptDisconnectCount { get; set; }
    public int LoginNoNetBannerPollingIntervalMs { get; set; }
    public bool MFAEnabled { get; set; }
    /// <summary>
    /// The three network status check values bind to 0 when absent, and this class puts no lower or
    /// upper limit on them.
    /// </summary>
    public int NetworkStatusCheckRequestTimeoutMs { get; set; }
    public int NetworkStatusCheckRetryCount { get; set; }
    public int NetworkStatusCheckTimeoutMs { get; set; }
    public string NoNetDetectionEndpoint { get; set; }
    public bool PingProbeEnabled { get; set; }
    public bool ProblemWindowEnabled { get; set; }
    public bool ProcessMonitoringEnabled { get; set; }
    public string PromotionOnboardingCountriesCodes { get; set; }
    /// <summary>
    /// An int limit that binds to 0 when its key is absent.
    /// </summary>
    public int RecentInteractionsTrackerLimit { get; set; }
    public bool RecommendedServersProbeEnabled { get; set; }
    public bool ReferAFriendEnabled { get; set; }
    public bool RotateDomainsForNetworkStatusCheck { get; set; }
    public bool ScheduledAppStartEnabled { get; set; }
    public string ServerForPingCheck { get; set; }
    public bool ServerListCompactFormatEnabled { get; set; }
    public bool ServiceRestartCheckEnabled { get; set; }
    public bool ShowCreditCardExpiredMessage { get; set; }
    public bool ShowPatchUpdateReleaseNotes { get; set; }
    public bool ShowUpdateReleaseNotes { get; set; }
    public bool SilentBackgroundUpdateEnabled { get; set; }
    public bool TPLiteStatsCollectionEnabled { get; set; }
    public string ThirdPartyInternetConnectivityServiceUrl { get; set; }
    public bool ThirdPartyNonetCheckEnabled { get; set; }
    public bool UseMsToolkitNotificationToasts { get; set; }
    public string WellKnownProbingHostname { get; set; }
    public bool IpInfoIconEnabled { get; set; }
    public bool BreachScannerEnabled { get; set; }
    public bool UpdaterServiceEnabled { get; set; }
    public bool SecurityScoreEnabled { get; set; }
    /// <summary>
    /// NewDarkWebMonitorEnabled, DarkWebMonitorEnabled and UcpDarkWebMonitorEnabled are three
    /// independent flags.
    /// </summary>
    public bool NewDarkWebMonitorEnabled { get; set; }
    public bool ManageSubButtonShowedForActiveUser { get; set; }
    public bool DarkWebMonitorEnabled { get; set; }
    public bool ConnectionFlowForSidepanelEnabled { get; set; }
    /// <summary>
    /// Update and patch-update restart notices have separate flags, as do the release-notes flags
    /// above.
    /// </summary>
    public bool ShowUpdateRestartNotifications { get; set; }
    public bool ShowPatchUpdateRestartNotifications { get; set; }
    public bool UcpDarkWebMonitorEnabled { get; set; }
    public bool SailyBannerEnabled { get; set; }
    public bool OnboardingEnabled { get; set; }
    public bool NewAuthFlowEnabled { get; set; }
    public bool IndiaDiscontinuationNotificationEnabled { get; set; }
    /// <summary>
    /// The unidirectional and bidirectional flags are independent bools, and nothing here stops
    /// both from being true, or both false.
    /// </summary>
    public bool GrpcUnidirectionalCommunicationEnabled { get; set; }
    public bool GrpcBidirectionalCommunicationEnabled { get; set; }
    /// <summary>
    /// EvriLixEnabledForPaidUsersOnly is a separate flag, and this class does not make it depend on
    /// EvriLixTabEnabled.
    /// </summary>
    public bool EvriLixTabEnabled { get; set; }
    public bool EvriLixEnabledForPaidUsersOnly { get; set; }
    /// <summary>
    /// Kept apart from SilentBackgroundUpdateEnabled and UpdaterServiceEnabled, and bound only from
    /// its own key.
    /// </summary>
    public bool BackgroundUpdateEnabled { get; set; }
}
