/*
 * Options class for service features, where ConfigurationKeyName sets the configuration key each
 * property binds from. When the key and the property name differ, as with
 * "TelioFilesFallbackFromAssembly" and UseTelioFallbackFromAssembly, the key in configuration must
 * use the attribute's name. The last three properties have no attribute and bind by their own
 * names.
 */
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Service.Contracts.Models.Settings;

public class LorbeRelServiceFeatureConfig
{
    /// <summary>
    /// Renaming this property is harmless to stored configuration as long as the attribute keeps
    /// the old key name.
    /// </summary>
    [ConfigurationKeyName("TelioFilesFallbackFromAssembly")]
    public bool UseTelioFallbackFromAssembly { get; set; } = true;
    [ConfigurationKeyName("TelioKeysUpdatingEnabled")]
    public bool TelioKeysUpdatingEnabled { get; set; } = true;
    [ConfigurationKeyName("TelioTraceLogsEnabled")]
    public bool TelioTraceLogsEnabled { get; set; } = false;
    /// <summary>
    /// The key spells "UUID" in capitals while the property uses "Uuid"; binding follows the
    /// attribute.
    /// </summary>
    [ConfigurationKeyName("NewMachineUUIDLogicEnabled")]
    public bool IsNewMachineUuidLogicEnabled { get; set; } = true;
    [ConfigurationKeyName("WireGuardRoamingPreventionEnabled")]
    public bool WireGuardRoamingPreventionEnabled { get; set; } = false;
    [ConfigurationKeyName("ForceLocalAccessThroughExitNode")]
    public bool ForceLocalAccessThroughExitNodeEnabled { get; set; } = false;
    [ConfigurationKeyName("IsAppExtensionCommunicationEnabled")]
    public bool IsAppExtensionCommunicationEnabled { get; set; } = false;
    [ConfigurationKeyName("VpnAdapterRebindEnabled")]
    public bool IsVpnAdapterRebindEnabled { get; set; } = true;
    [ConfigurationKeyName("SetDnsOnEveryConnectCall")]
    public bool SetDnsOnEveryConnectCall { get; set; } = false;
    [ConfigurationKeyName("TelioDllInitializingImprovementEnabled")]
    public bool IsTelioDllInitializingImprovementEnabled { get; set; } = false;
    // 512 KB
    [ConfigurationKeyName("OpenVpnRxBufferSize")]
    public int OpenVpnRxBufferSize { get; set; } = 524288;
    // 512 KB
    [ConfigurationKeyName("OpenVpnTxBufferSize")]
    public int OpenVpnTxBufferSize { get; set; } = 524288;
    [ConfigurationKeyName("PeerStatusRelyOnLinkState")]
    public bool PeerStatusRelyOnLinkState { get; set; } = true;
    [ConfigurationKeyName("ValsaliaAdapterAlwaysCreated")]
    public bool ValsaliaAdapterAlwaysCreated { get; set; } = true;
    [ConfigurationKeyName("IsAccessTokenStoringToWCMEnabled")]
    public bool IsAccessTokenStoringToWCMEnabled { get; set; } = true;
    [ConfigurationKeyName("AreFeatureConfigLifetimeEventsEnabled")]
    public bool AreFeatureConfigLifetimeEventsEnabled { get; set; } = true;
    /// <summary>
    /// Read as a percentage, so the default 5 means 5 in 100; nothing here limits it to the 0 to
    /// 100 range.
    /// </summary>
    [ConfigurationKeyName("FeatureConfigLifetimeEventsSampleRatePercentage")]
    public int FeatureConfigLifetimeEventsSampleRatePercentage { get; set; } = 5;
    /// <summary>
    /// With no attribute, the configuration key is the property name itself.
    /// </summary>
    public bool TcpConnectionKillerByIpEnabled { get; set; } = false;
    public bool FendatoWorkerErrorAggregationEnabled { get; set; } = true;
    public bool EnabledVpnServiceExclusion { get; set; } = true;
}
