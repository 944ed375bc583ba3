namespace LorbeRel.Core.Common;

/// <summary>
/// Static class containing feature configuration keys
/// </summary>
public static class FeatureConfigConsts
{
    /// <summary>
    /// Directory name for feature config files
    /// </summary>
    public const string ConfigsDirectory = "FeatureConfigs";

    /// <summary>
    /// Enables feature for gettting telio adapter status by windows luid
    /// </summary>
    public const string TelioAdapterStatusByLuidEnabled = "TelioAdapterStatusByLuidEnabled";

    /// <summary>
    /// Enables feature for using wireguardNT driver
    /// </summary>
    public const string TelioWireguardNTEnabled = "TelioWireguardNTEnabled";

    /// <summary>
    /// Enables feature for using wireguardNT driver for Meshnet connections for Standalone edition
    /// </summary>
    public const string TelioWireguardNTForMeshnetEnabled = "TelioWireguardNTForMeshnetEnabled";

    /// <summary>
    /// Enables feature for using the compact ServerList format
    /// </summary>
    public const string ServerListCompactFormatEnabled = "ServerListCompactFormatEnabled";

    /// <summary>
    /// Config containing config options for libtelio
    /// </summary>
    public const string LibTelioConfig = "LibTelioConfig";

    /// <summary>
    /// Enables feature for Surveys
    /// </summary>
    public const string SurveysEnabled = "SurveysEnabled";

    /// <summary>
    /// Surveys metadata feature config
    /// </summary>
    public const string Surveys = "Surveys";

    /// <summary>
    /// Enables feature for MFA
    /// </summary>
    public const string MFAEnabled = "MFAEnabled";

    /// <summary>
    /// Enables feature for showing Refer-a-friend button and page
    /// </summary>
    public const string ReferAFriendEnabled = "ReferAFriendEnabled";

    /// <summary>
    /// Enables feature for fendato methods
    /// </summary>
    public const string FendatoEnabled = "FendatoEnabled";

    /// <summary>
    /// Indicates if currently in use LorbeRel app version is deprecated or not.
    /// </summary>
    public const string AppDeprecated = "AppDeprecated";

    /// <summary>
    /// Enables checking does service need to be restarted after app update and forcing user to relogin after reboot
    /// </summary>
    public const string ServiceRestartCheckEnabled = "ServiceRestartCheckEnabled";

    /// <summary>
    /// Enables fendato worker process
    /// </summary>
    public const string FendatoWorkerEnabled = "FendatoWorkerEnabled";

    /// <summary>
    /// Enables feature for showing the update release notes
    /// </summary>
    public const string ShowUpdateReleaseNotes = "ShowUpdateReleaseNotes";

    /// <summary>
    /// Enables feature for showing the update release notes
    /// </summary>
    public const string ShowPatchUpdateReleaseNotes = "ShowPatchUpdateReleaseNotes";

    /// <summary>
    /// Process health monitoring enabled
    /// </summary>
    public const string ProcessMonitoringEnabled = "ProcessMonitoringEnabled";

    /// <summary>
    /// Valsalia protocol timeout before asking user if it has connected
    /// </summary>
    public const string ValsaliaTimeout = "ValsaliaConnectionTimeout";

    /// <summary>
    /// OpenVPN protocol timeout before asking user if it has connected
    /// </summary>
    public const string OpenVpnTimeout = "OpenVpnConnectionTimeout";

    /// <summary>
    /// Obfuscated protocol timeout before asking user if it has connected
    /// </summary>
    public const string ObfuscatedTimeout = "ObfuscatedConnectionTimeout";

    /// <summary>
    /// CalroRion protocol timeout before asking user if it has connected
    /// </summary>
    public const string CalroRioTimeout = "CalroRioConnectionTimeout";

    /// <summary>
    /// Number of retries when connecting to the same server if it failed
    /// </summary>
    public const string RetryStrategyWithProtocolRotation = "RetryStrategyWithProtocolRotation";

    /// <summary>
    /// Number of retries when connecting to the same server if it failed
    /// </summary>
    public const string RetryStrategyWithoutProtocolRotation = "RetryStrategyWithoutProtocolRotation";

    /// <summary>
    /// Number of retries when connecting to the same server if it failed during autoconnect
    /// </summary>
    public const string RetryStrategyAutoConnectWithProtocolRotation = "RetryStrategyAutoConnectWithProtocolRotation";

    /// <summary>
    /// Number of retries when connecting to the same server if it failed during autoconnect
    /// </summary>
    public const string RetryStrategyAutoConnectWithoutProtocolRotation = "RetryStrategyAutoConnectWithoutProtocolRotation";

    /// <summary>
    /// Enables feature for smoother zooming in the map
    /// </summary>
    public const string SmoothZoomEnabled = "SmoothZoomEnabled";

    /// <summary>
    /// Enables feature for using MSToolkit to show notification toasts from system tray icon
    /// </summary>
    public const string UseMsToolkitNotificationToasts = "UseMsToolkitNotificationToasts";

    /// <summary>
    /// Enables new background update check that forces silent install or postpone of the update process.
    /// </summary>
    public const string SilentBackgroundUpdateEnabled = "SilentBackgroundUpdateEnabled";

    /// <summary>
    /// Enables feature for user journey analytics flow.
    /// </summary>
    public const string UserJourneyEnabled = "UserJourneyEnabled";

    /// <summary>
    /// Stores recently trigger events/actions by user. Defines cache capacity.
    /// </summary>
    public const string RecentInteractionsTrackerLimit = "RecentInteractionsTrackerLimit";

    /// <summary>
    /// Enables feature for dedicatedIP new upsell
    /// </summary>
    public const string DedicatedIPNewUpsellEnabled = "DedicatedIPNewUpsellEnabled";

    /// <summary>
    /// Enables feature for dedicatedIP upsell banner
    /// </summary>
    public const string DedicatedIPUpsellBannerEnabled = "DedicatedIPUpsellBannerEnabled";

    /// <summary>
    /// Disabled languages
    /// </summary>
    public const string DisabledLanguages = "DisabledLanguages";

    /// <summary>
    /// Enables or disables retrying connection to the core server up to a given number of times.
    /// </summary>
    public const string RetryServerMultipleTimes = "RetryServerMultipleTimes";

    /// <summary>
    /// When no Internet condition is detected we expose a network connectivity endpoint to help us confirm there is no Internet connection.
    /// </summary>
    public const string NoNetDetectionEndpoint = "NoNetDetectionEndpoint";

    /// <summary>
    /// Fendato worker event batch size
    /// </summary>
    public const string FendatoWorkerBatchSize = "FendatoWorkerBatchSize";

    /// <summary>
    /// Fendato worker event data compression
    /// </summary>
    public const string FendatoWorkerDataCompression = "FendatoWorkerDataCompression";

    /// <summary>
    /// Shows the credit card expired message box to the user.
    /// </summary>
    public const string ShowCreditCardExpiredMessage = "ShowCreditCardExpiredMessage";

    /// <summary>
    /// Server Rotation A/B test group setting.
    /// </summary>
    public const string ServerRotationABTestGroup = "ServerRotationABTestGroup";

    /// <summary>
    /// Server Rotation A/B test enabled
    /// </summary>
    public const string ServerRotationABTestEnabled = "ServerRotationABTestEnabled";

    /// <summary>
    /// Indicates multiple adapter support
    /// </summary>
    public const string IsMultipleAdaptersEnabled = "IsMultipleAdaptersEnabled";

    /// <summary>
    /// Indicates to enable Bugsnag tracking
    /// </summary>
    public const string IsBugsnagCrashReportingEnabled = "IsBugsnagCrashReportingEnabled";

    /// <summary>
    /// Enables post-quantum cryptography
    /// </summary>
    public const string PostQuantumCryptographyEnabled = "PostQuantumCryptographyEnabled";

    /// <summary>
    /// Indicates whether to enable new register flow.
    /// </summary>
    public const string IsDefaultRegisterFlowEnabled = "IsDefaultRegisterFlowEnabled";

    /// <summary>
    /// Defines whether to handle Telio critical event or not.
    /// </summary>
    public const string IsTelioCriticalEventHandlingEnabled = "IsTelioCriticalEventHandlingEnabled";

    /// <summary>
    /// Indicates that connectivity check should rotate the list of domains for which it informs the OS.
    /// </summary>
    public const string RotateDomainsForNetworkStatusCheck = "RotateDomainsForNetworkStatusCheck";

    /// <summary>
    /// Time in ms after which a request to an endpoint should be canceled as timed out
    /// </summary>
    public const string NetworkStatusCheckRequestTimeoutMs = "NetworkStatusCheckRequestTimeoutMs";

    /// <summary>
    /// Time in ms after which a network status check should be canceled as timed out
    /// </summary>
    public const string NetworkStatusCheckTimeoutMs = "NetworkStatusCheckTimeoutMs";

    /// <summary>
    /// How many retries should the network status check perform
    /// </summary>
    public const string NetworkStatusCheckRetryCount = "NetworkStatusCheckRetryCount";

    /// <summary>
    /// Indicates whether to collect more data regarding connection states for analytical purposes
    /// </summary>
    public const string EnableAdditionalConnectionAnalyticsReporting = "EnableAdditionalConnectionAnalyticsReporting";

    // Keys read by the service-side and Meshnet feature config wrappers. The Meshnet enabled and
    // deprecated switches live in the Meshnet config file under "Enabled" and "Deprecated".
    public const string NDivertForInvisibleOnLanEnabled = "NDivertForInvisibleOnLanEnabled";
    public const string NDivertForKillSwitchEnabled = "NDivertForKillSwitchEnabled";
    public const string NDivertForLeaksEnabled = "NDivertForLeaksEnabled";
    public const string NDivertForMeshnetEnabled = "NDivertForMeshnetEnabled";
    public const string NDivertInstallFromServiceEnabled = "NDivertInstallFromServiceEnabled";
    public const string GrpcUnidirectionalCommunicationEnabled = "GrpcUnidirectionalCommunicationEnabled";
    public const string GrpcBidirectionalCommunicationEnabled = "GrpcBidirectionalCommunicationEnabled";
    public const string ValsaLiaV50Enabled = "ValsaLiaV50Enabled";
    public const string TcpConnectionKillerEnabled = "TcpConnectionKillerEnabled";
    public const string MeshnetIsUsingIpcCommChannel = "MeshnetIsUsingIpcCommChannel";
    public const string MeshnetNatEnabled = "MeshnetNatEnabled";
    public const string MeshnetEnabled = "Enabled";
    public const string MeshnetDeprecated = "Deprecated";

    // Feature keys the notification center subscribes topics by.
    public const string FeatureConfigMfaEnabled = MFAEnabled;
    public const string FeatureConfigRalreRaInstallEnabled = "RalreRaInstallEnabled";

    /// <summary>
    /// Shows the main screen with the menu bar of tabs instead of the map
    /// </summary>
    public const string MenuBarEnabled = "MenuBarEnabled";
}
