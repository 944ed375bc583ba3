/*
 * Supplies switches and numeric settings for the service side, covering Telio handling, DNS,
 * adapters, auditing and OpenVPN buffers, read from an IFeatureConfig kept in a field. Unlike
 * FeatureConfigBase subclasses such as ConnectionFeatureConfig, it does not use the inherited
 * helpers; it calls the generic GetValue<T> directly and names bool or int at each call. Each
 * method passes a fixed key, the caller's token and a literal default, then awaits and returns the
 * value unchanged. The stored reference is the only state, so the methods are independent of one
 * another.
 */
using System.Threading;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System.Threading.Tasks;
namespace LorbeRel.FeatureConfig.Configs;

public class LorbeRelServiceFeatureConfig : ILorbeRelServiceFeatureConfig
{
    /// <summary>
    /// Set once in the constructor and never replaced. The constructor does no null check, so a
    /// null argument only surfaces when a method first dereferences this field.
    /// </summary>
    private readonly IFeatureConfig _featureConfig;

    public LorbeRelServiceFeatureConfig(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public async Task<bool> TcpConnectionKillerEnabled(CancellationToken ct = default)
    {
        // Most boolean defaults here are true. The nine that default to false are AV whitelisting,
        // trace logs, roaming prevention, forced local access, app extension communication, DNS on
        // every connect, both DNS leak protection keys and access token storing.
        return await _featureConfig.GetValue<bool>("TcpConnectionKillerEnabled", ct, true);
    }

    public async Task<bool> NDivertInstallFromServiceEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("NDivertInstallFromServiceEnabled", ct, true);
    }

    public async Task<bool> UseTelioFallbackFromAssembly(CancellationToken ct = default)
    {
        // Several keys differ from their method names; here the key is
        // "TelioFilesFallbackFromAssembly". The Lana, Nurse and QoS keys also put "Use" after
        // "Telio", so searching by method name will not find them.
        return await _featureConfig.GetValue<bool>("TelioFilesFallbackFromAssembly", ct, true);
    }

    public async Task<bool> UseTelioLana(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("TelioUseLana", ct, true);
    }

    public async Task<bool> UseTelioNurse(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("TelioUseNurse", ct, true);
    }

    public async Task<int> TelioNoNetHintingRttTimeoutSeconds(CancellationToken ct = default)
    {
        // Returned as a raw int with default 10. Nothing here converts it to a TimeSpan or checks
        // its range.
        return await _featureConfig.GetValue<int>("TelioNoNetHintingRttTimeoutSeconds", ct, 10);
    }

    public async Task<bool> UseTelioNurseQoSAnalytics(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("TelioUseNurseQoSAnalytics", ct, true);
    }

    public async Task<bool> UseMeshnetTelioDirectRoute(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("TelioMeshnetDirectRouteEnabled", ct, true);
    }

    public async Task<bool> IsTPAvWhiteListingEnabled(CancellationToken ct = default)
    {
        // The key spells out "ThreatProtection" where the method name shortens it to "TP".
        return await _featureConfig.GetValue<bool>("ThreatProtectionAvWhiteListingEnabled", ct, false);
    }

    public async Task<bool> TelioKeysUpdatingEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("TelioKeysUpdatingEnabled", ct, true);
    }

    public async Task<bool> TelioTraceLogsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("TelioTraceLogsEnabled", ct, false);
    }

    public async Task<bool> IsNewMachineUUIDLogicEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("NewMachineUUIDLogicEnabled", ct, true);
    }

    public async Task<bool> IsDnsWhitelistingEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("IsDnsWhitelistingEnabled", ct, true);
    }

    public async Task<bool> IsVpnAdapterRebindEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("VpnAdapterRebindEnabled", ct, true);
    }

    public async Task<bool> WireGuardRoamingPreventionEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("WireGuardRoamingPreventionEnabled", ct, false);
    }

    public async Task<bool> ForceLocalAccessThroughExitNodeEnabled(CancellationToken ct = default)
    {
        // The key lacks the trailing "Enabled" that the method name carries.
        return await _featureConfig.GetValue<bool>("ForceLocalAccessThroughExitNode", ct, false);
    }

    public async Task<bool> IsAuditEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("IsAuditEnabled", ct, true);
    }
    
    public async Task<int> OpenVpnRxBufferSize(CancellationToken ct = default)
    {
        // 524288 equals 512 × 1024. Receive and transmit share this default but are read from
        // separate keys, so they can be set independently.
        return await _featureConfig.GetValue<int>("OpenVpnRxBufferSize", ct, 524288);
    }

    public async Task<int> OpenVpnTxBufferSize(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<int>("OpenVpnTxBufferSize", ct, 524288);
    }

    public async Task<bool> IsAppExtensionCommunicationEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("IsAppExtensionCommunicationEnabled", ct, false);
    }

    public async Task<bool> PeerStatusRelyOnLinkState(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("PeerStatusRelyOnLinkState", ct, true);
    }

    public async Task<bool> ValsaliaAdapterAlwaysCreated(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("ValsaliaAdapterAlwaysCreated", ct, true);
    }

    public async Task<bool> SetDnsOnEveryConnectCall(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("SetDnsOnEveryConnectCall", ct, false);
    }

    public async Task<bool> IsDnsLeakProtectionEnabledForObfuscatedConnections(CancellationToken ct = default)
    {
        // These two keys start with "EnableDnsLeakProtectionOn", while the method names start with
        // "IsDnsLeakProtectionEnabledFor".
        return await _featureConfig.GetValue<bool>("EnableDnsLeakProtectionOnObfuscatedConnections", ct, false);
    }

    public async Task<bool> IsDnsLeakProtectionEnabledForUdpDcoConnections(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("EnableDnsLeakProtectionOnUdpDcoConnections", ct, false);
    }

    public async Task<bool> IsAccessTokenStoringToWCMEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("IsAccessTokenStoringToWCMEnabled", ct, false);
    }
}
