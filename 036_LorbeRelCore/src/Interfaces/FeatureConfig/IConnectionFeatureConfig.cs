/*
 * Reads connection-related feature configuration asynchronously: timeouts per protocol, retry
 * strategy values for manual and auto-connect with or without protocol rotation, and boolean
 * toggles for connection behaviour.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IConnectionFeatureConfig
{
    /// <summary>
    /// Timeouts are plain ints, and this contract does not fix their unit, so check the
    /// implementation before comparing them.
    /// </summary>
    Task<int> ValsaliaTimeout(CancellationToken ct = default);

    Task<int> OpenVpnTimeout(CancellationToken ct = default);

    Task<int> ObfuscatedTimeout(CancellationToken ct = default);

    Task<int> CalroRioTimeout(CancellationToken ct = default);

    /// <summary>
    /// There is one retry strategy value for each combination of auto-connect and protocol
    /// rotation, so four in all.
    /// </summary>
    Task<int> RetryStrategyWithProtocolRotation(CancellationToken ct = default);

    Task<int> RetryStrategyWithoutProtocolRotation(CancellationToken ct = default);

    Task<int> RetryStrategyAutoConnectWithProtocolRotation(CancellationToken ct = default);

    Task<int> RetryStrategyAutoConnectWithoutProtocolRotation(CancellationToken ct = default);

    Task<bool> UseConnectionFlowContexts(CancellationToken ct = default);

    Task<bool> IsPostQuantumCryptographyEnabled(CancellationToken ct = default);

    Task<bool> IsTcpCompatibleWithThreatProtection(CancellationToken ct = default);

    Task<bool> IsCalroRioInRetryFlowEnabled(CancellationToken ct = default);
}
