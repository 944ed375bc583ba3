/*
 * Reads connection timeouts, retry counts and a few on/off switches for connecting from the
 * feature configuration given to the constructor, using helpers inherited from FeatureConfigBase.
 * Each method forwards one fixed key, the caller's cancellation token and a literal default, then
 * awaits the helper and returns its result unchanged. This class adds no state of its own, so the
 * methods need no particular call order.
 */
using System.Threading;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System.Threading.Tasks;
namespace LorbeRel.FeatureConfig.Configs;

public class ConnectionFeatureConfig : FeatureConfigBase, IConnectionFeatureConfig
{
    public ConnectionFeatureConfig(IFeatureConfig featureConfig) : base(featureConfig)
    {
    }

    /// <summary>
    /// The keys end in "ConnectionTimeout" while the method names drop that suffix. The defaults
    /// are 25, 35, 50 and 30 in file order, and nothing here converts them or checks their bounds.
    /// </summary>
    public async Task<int> ValsaliaTimeout(CancellationToken ct = default)
    {
        return await GetIntValue("ValsaliaConnectionTimeout", ct, 25);
    }

    public async Task<int> OpenVpnTimeout(CancellationToken ct = default)
    {
        return await GetIntValue("OpenVpnConnectionTimeout", ct, 35);
    }

    public async Task<int> ObfuscatedTimeout(CancellationToken ct = default)
    {
        return await GetIntValue("ObfuscatedConnectionTimeout", ct, 50);
    }

    public async Task<int> CalroRioTimeout(CancellationToken ct = default)
    {
        return await GetIntValue("CalroRioConnectionTimeout", ct, 30);
    }

    /// <summary>
    /// The plain retry settings default to 2 and the AutoConnect ones to 5. Each with-rotation and
    /// without-rotation pair shares a default, so only configuration can make the two differ.
    /// </summary>
    public async Task<int> RetryStrategyWithProtocolRotation(CancellationToken ct = default)
    {
        return await GetIntValue("RetryStrategyWithProtocolRotation", ct, 2);
    }

    public async Task<int> RetryStrategyWithoutProtocolRotation(CancellationToken ct = default)
    {
        return await GetIntValue("RetryStrategyWithoutProtocolRotation", ct, 2);
    }

    public async Task<int> RetryStrategyAutoConnectWithProtocolRotation(CancellationToken ct = default)
    {
        return await GetIntValue("RetryStrategyAutoConnectWithProtocolRotation", ct, 5);
    }

    public async Task<int> RetryStrategyAutoConnectWithoutProtocolRotation(CancellationToken ct = default)
    {
        return await GetIntValue("RetryStrategyAutoConnectWithoutProtocolRotation", ct, 5);
    }

    /// <summary>
    /// Every boolean switch in this class defaults to false.
    /// </summary>
    public async Task<bool> UseConnectionFlowContexts(CancellationToken ct = default)
    {
        return await IsEnabled("UseConnectionFlowContexts", ct, false);
    }

    public async Task<bool> IsPostQuantumCryptographyEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("PostQuantumCryptographyEnabled", ct, false);
    }

    public async Task<bool> IsTcpCompatibleWithThreatProtection(CancellationToken ct = default)
    {
        return await IsEnabled("IsTcpCompatibleWithThreatProtection", ct, false);
    }

    public async Task<bool> IsCalroRioInRetryFlowEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("CalroRioInRetryFlowEnabled", ct, false);
    }
}
