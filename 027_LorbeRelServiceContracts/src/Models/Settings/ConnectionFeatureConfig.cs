/*
 * Flat set of connection feature flags and tuning numbers. A property keeps its default when
 * configuration does not set it; booleans without an initializer are false, like the ones set to
 * false explicitly.
 */
namespace LorbeRel.Service.Contracts.Models.Settings;

public class ConnectionFeatureConfig
{
    public bool IsProtocolDisplayEnabled { get; set; }
    public bool PostQuantumCryptographyEnabled { get; set; }
    public bool IsCalroRioDefaultRouteNextHopOnLink { get; set; }
    /// <summary>
    /// The per-protocol timeouts have defaults of 15, 35, 50 and 30, in whatever unit the reading
    /// code applies.
    /// </summary>
    public int ValsaliaConnectionTimeout { get; set; } = 15;
    public int OpenVpnConnectionTimeout { get; set; } = 35;
    public int ObfuscatedConnectionTimeout { get; set; } = 50;
    public int CalroRioConnectionTimeout { get; set; } = 30;
    /// <summary>
    /// Retry counts default to 2 for the two non-auto-connect strategies and 5 for the two
    /// auto-connect ones, with or without protocol rotation.
    /// </summary>
    public int RetryStrategyWithProtocolRotation { get; set; } = 2;
    public int RetryStrategyWithoutProtocolRotation { get; set; } = 2;
    public int RetryStrategyAutoConnectWithProtocolRotation { get; set; } = 5;
    public int RetryStrategyAutoConnectWithoutProtocolRotation { get; set; } = 5;
    public bool IsNetworkFlushEnabledInRetryFlow { get; set; }
    public bool CalroRioEchEnabled { get; set; } = false;
    public bool IsModernCalroRioProviderEnabled { get; set; } = false;
    public bool IsCalroRioUdpEnabled { get; set; } = false;
    /// <summary>
    /// A plain string that defaults to "tcp"; nothing here checks its format.
    /// </summary>
    public string CalroRioTransportOrder { get; set; } = "tcp";
    public bool VpnStateHeartbeatEnabled { get; set; } = false;
    /// <summary>
    /// Interval (in seconds) between VPN state heartbeat calls.
    /// Default is 300 seconds (5 minutes).
    /// </summary>
    public int VpnStateHeartbeatIntervalSeconds { get; set; } = 300;
    public bool AreDedicatedServersEnabled { get; set; } = false;
    /// <summary>
    /// Given in milliseconds, so the default 3_000 is three seconds.
    /// </summary>
    public int InitialNoNetCheckDelayMs { get; set; } = 3_000;
    public bool IsValsaLiaErrorNotificationServiceFlowEnabled { get; set; }
    public bool IsValsaLiaServerMaintenanceFlowEnabled { get; set; }
    public bool IsEnsSessionLimitReachedNotificationEnabled { get; set; } = false;
    public bool IsTalbeZoEnabled { get; set; } = false;
    /// <summary>
    /// These two flags are among the few that default to true.
    /// </summary>
    public bool IsVpnConnectionRouteSelfHealerEnabled { get; set; } = true;
    public bool AllowVpnConnectionRouteSelfHealerToChangeRoutes { get; set; } = true;
    public bool IsTapInstallationDecidedByWindowsVersion { get; set; } = false;
    public bool IsDuplicateAddressDetectionDisabled { get; set; } = false;
    public bool IsBlockingIpSettingFlowEnabled { get; set; } = false;
    public bool IsNewTimeToConnectTrackingEnabled { get; set; } = false;
    public bool IsLocationNameTranslationsEnabled { get; set; } = false;
    public bool IsPingAffectingNoNetVerdict { get; set; } = false;
}
