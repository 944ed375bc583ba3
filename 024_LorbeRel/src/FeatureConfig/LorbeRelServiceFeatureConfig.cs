/*
 * Reads the boolean switches the background service consults for packet diversion, gRPC modes,
 * analytics, tunnel library options and machine UUID logic. Most methods take their key from
 * FeatureConfigConsts. The last seven pass literal key strings with an explicit bool type
 * argument, so renaming one of those keys means editing the string here. Every method is a single
 * GetValue call with the caller's token, and the configuration reference is the only state.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using FeatureConfig.Abstractions;

namespace LorbeRel.FeatureConfig;

/// <summary>
/// Switches read by the background service. All default to off except ValsaLiaV50Enabled, which is
/// on unless configured otherwise.
/// </summary>
public class LorbeRelServiceFeatureConfig : ILorbeRelServiceFeatureConfig
{
    private readonly IFeatureConfig _featureConfig;

    public LorbeRelServiceFeatureConfig(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// The four NDivert switches (invisible on LAN, kill switch, install from service, leaks) are
    /// independent keys, and each defaults to false.
    /// </summary>
    public async Task<bool> NDivertForInvisibleOnLanEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.NDivertForInvisibleOnLanEnabled, ct, false);
    }

    public async Task<bool> NDivertForKillSwitchEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.NDivertForKillSwitchEnabled, ct, false);
    }

    /// <summary>
    /// The unidirectional and bidirectional gRPC switches are separate keys, both defaulting to
    /// false, so both can read true at once.
    /// </summary>
    public async Task<bool> IsGrpcUnidirectionalEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.GrpcUnidirectionalCommunicationEnabled, ct, false);
    }

    public async Task<bool> IsGrpcBidirectionalEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.GrpcBidirectionalCommunicationEnabled, ct, false);
    }

    public async Task<bool> IsFendatoEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.FendatoEnabled, ct, false);
    }
        
    public async Task<bool> ValsaLiaV50Enabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.ValsaLiaV50Enabled, ct, true);
    }

    public async Task<bool> TcpConnectionKillerEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.TcpConnectionKillerEnabled, ct, false);
    }

    public async Task<bool> NDivertInstallFromServiceEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.NDivertInstallFromServiceEnabled, ct, false);
    }

    public async Task<bool> NDivertForLeaksEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.NDivertForLeaksEnabled, ct, false);
    }

    /// <summary>
    /// Reads the same MeshnetIsUsingIpcCommChannel key, with the same false default, as
    /// MeshnetFeatureConfig.IsUsingIpcCommChannel, so both report the same value when they read the
    /// same configuration.
    /// </summary>
    public async Task<bool> IsGrpcMeshnetIpcEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.MeshnetIsUsingIpcCommChannel, ct, false);
    }

    // the service's tunnel and meshnet switches, by the keys and defaults of the
    // FeatureConfig/Configs generation of this class.
    public async Task<bool> UseTelioFallbackFromAssembly(CancellationToken ct = default)
    {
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

    public async Task<bool> UseTelioNurseQoSAnalytics(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("TelioUseNurseQoSAnalytics", ct, true);
    }

    public async Task<bool> UseMeshnetTelioDirectRoute(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("TelioMeshnetDirectRouteEnabled", ct, true);
    }

    /// <summary>
    /// Whitelisting stays off unless the ThreatProtectionAvWhiteListingEnabled key turns it on.
    /// </summary>
    public async Task<bool> IsTPAvWhiteListingEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("ThreatProtectionAvWhiteListingEnabled", ct, false);
    }

    public async Task<bool> IsNewMachineUUIDLogicEnabled(CancellationToken ct = default)
    {
        // Unlike most switches in this class, the new machine UUID logic reads as on when the
        // configuration gives no other value.
        return await _featureConfig.GetValue<bool>("NewMachineUUIDLogicEnabled", ct, true);
    }
}
