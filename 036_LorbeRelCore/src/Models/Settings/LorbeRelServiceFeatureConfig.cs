using Microsoft.Extensions.Configuration;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Bound from configuration, and a key missing from the source keeps the default shown. Many flags
/// default to true, so they need an explicit false to turn off. The OpenVPN buffer default of
/// 524288 is 512 × 1024. Where ConfigurationKeyName is present, it fixes the key, so renaming that
/// property does not change which configuration entry binds to it.
/// </summary>
public class LorbeRelServiceFeatureConfig
{
    /// <summary>
    /// Indicates whether to enable ndivert install from service.
    /// </summary>
    [ConfigurationKeyName("NDivertInstallFromServiceEnabled")]
    public bool NDivertInstallFromServiceEnabled { get; set; } = true;

    /// <summary>
    /// Indicates whether to enable telio traces logs.
    /// </summary>
    [ConfigurationKeyName("TelioTraceLogsEnabled")]
    public bool TelioTraceLogsEnabled { get; set; }

    /// <summary>
    /// No initializer, so this flag is false unless configuration sets it; the same holds for the
    /// next four flags.
    /// </summary>
    [ConfigurationKeyName("WireGuardRoamingPreventionEnabled")]
    public bool WireGuardRoamingPreventionEnabled { get; set; }

    /// <summary>
    /// The key drops the property's Enabled suffix, so configuration must use the key name.
    /// </summary>
    [ConfigurationKeyName("ForceLocalAccessThroughExitNode")]
    public bool ForceLocalAccessThroughExitNodeEnabled { get; set; }

    [ConfigurationKeyName("IsAppExtensionCommunicationEnabled")]
    public bool IsAppExtensionCommunicationEnabled { get; set; }

    [ConfigurationKeyName("SetDnsOnEveryConnectCall")]
    public bool SetDnsOnEveryConnectCall { get; set; }

    /// <summary>
    /// The key drops the Is prefix; binding follows the key, not the property name.
    /// </summary>
    [ConfigurationKeyName("TelioDllInitializingImprovementEnabled")]
    public bool IsTelioDllInitializingImprovementEnabled { get; set; }

    /// <summary>
    /// Indicates whether to enable Telio files fallback from assembly path. 
    /// </summary>  
    [ConfigurationKeyName("TelioFilesFallbackFromAssembly")]
    public bool UseTelioFallbackFromAssembly { get; set; } = true;

    /// <summary>
    /// Indicates whether to use Telio Analytics - LANA.
    /// </summary>  
    [ConfigurationKeyName("TelioUseLana")]
    public bool UseTelioLana { get; set; } = true;

    /// <summary>
    /// Indicates whether to use Telio Analytics - NURSE. 
    /// </summary>  
    [ConfigurationKeyName("TelioUseNurse")]
    public bool UseTelioNurse { get; set; } = true;

    /// <summary>
    /// Determines whether to restart connection if endpoint is unreachable for specified time in seconds.
    /// </summary>
    [ConfigurationKeyName("TelioNoNetHintingRttTimeoutSeconds")]
    public int TelioNoNetHintingRttTimeoutSeconds { get; set; } = 10;

    /// <summary>
    /// Indicates whether to use Telio Analytics QoS -NURSE. 
    /// </summary>
    [ConfigurationKeyName("TelioUseNurseQoSAnalytics")]
    public bool UseTelioNurseQoSAnalytics { get; set; } = true;

    /// <summary>
    /// Indictaes whether we should reconfigure routing to create a direct route between meshnet peers when a peer is being blocked by the firewall. 
    /// </summary>
    [ConfigurationKeyName("TelioMeshnetDirectRouteEnabled")]
    public bool UseMeshnetTelioDirectRoute { get; set; } = true;

    /// <summary>
    /// Indicates whether to convert macAddress to UUID. 
    /// </summary>
    [ConfigurationKeyName("NewMachineUUIDLogicEnabled")]
    public bool IsNewMachineUuidLogicEnabled { get; set; } = true;

    /// <summary>
    /// Indicates whether to enable auditing.
    /// </summary>  
    [ConfigurationKeyName("IsAuditEnabled")]
    public bool IsAuditEnabled { get; set; } = true;

    /// <summary>
    /// Indicates the size of the receive buffer.
    /// </summary>
    [ConfigurationKeyName("OpenVpnRxBufferSize")]
    public int OpenVpnRxBufferSize { get; set; } = 524288;

    /// <summary>
    /// Indicates the size of the transmit buffer.
    /// </summary>
    [ConfigurationKeyName("OpenVpnTxBufferSize")]
    public int OpenVpnTxBufferSize { get; set; } = 524288;

    /// <summary>
    /// Indcates whether to allow telio infomation about peer connection status to be unreachable when link state is down
    /// </summary>
    [ConfigurationKeyName("PeerStatusRelyOnLinkState")]
    public bool PeerStatusRelyOnLinkState { get; set; } = true;

    /// <summary>
    /// Indcates whether the adapter should always be created. if enabled it will overwrite "adapter" option from the config json file.
    /// </summary>
    [ConfigurationKeyName("ValsaliaAdapterAlwaysCreated")]
    public bool ValsaliaAdapterAlwaysCreated { get; set; } = true;

    /// <summary>
    /// Indicates whether to update VPN adapter (if ValsaLia used) when meshnet is enabled.
    /// This is a workaround to fix the issue when Telio doesn't update the correct adapter in some cases.
    /// If feature flag is false - service will update adapter only when needed, default behaviour.
    /// </summary>
    [ConfigurationKeyName("VpnAdapterRebindEnabled")]
    public bool IsVpnAdapterRebindEnabled { get; set; } = true;
    /// <summary>
    /// Indicated whether or not to use a common WCM store for access token storing
    /// </summary>
    [ConfigurationKeyName("IsAccessTokenStoringToWCMEnabled")]
    public bool IsAccessTokenStoringToWCMEnabled { get; set; } = true;

    /// <summary>
    /// Indicates whether lifetime events for FeatureConfigs are enabled.
    /// </summary>
    [ConfigurationKeyName("AreFeatureConfigLifetimeEventsEnabled")]
    public bool AreFeatureConfigLifetimeEventsEnabled { get; set; } = true;

    /// <summary>
    /// No key attribute here, so binding uses the property name itself, and renaming it changes the
    /// configuration key.
    /// </summary>
    public bool FendatoWorkerErrorAggregationEnabled { get; set; } = true;

    /// <summary>
    /// Also bound by property name; a rename changes which key is read.
    /// </summary>
    public bool EnabledVpnServiceExclusion { get; set; } = true;

    /// <summary>
    /// Read as a percentage, so the default of 5 means five in a hundred. Nothing in this class
    /// keeps the value within 0 to 100.
    /// </summary>
    [ConfigurationKeyName("FeatureConfigLifetimeEventsSampleRatePercentage")]
    public int FeatureConfigLifetimeEventsSampleRatePercentage { get; set; } = 5;

    // Enables telio log that show synchronization of keys between Telio devices.
    [ConfigurationKeyName("TelioKeysUpdatingEnabled")]
    public bool TelioKeysUpdatingEnabled { get; set; } = true;

    // Indicates whether to use backup Tcp connection killer by IP instead of Pid based.
    public bool TcpConnectionKillerByIpEnabled { get; set; } = false;
}
