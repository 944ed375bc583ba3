/*
 * Provides async, cancellable Meshnet feature flags: whether Meshnet is enabled or deprecated, and
 * whether sub-features such as file sharing, peer renaming and an IPC channel are on.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IMeshnetFeatureConfig
{
    Task<bool> IsEnabled(CancellationToken ct = default);

    /// <summary>
    /// Enabled and deprecated are read separately, so both can be true at the same time.
    /// </summary>
    Task<bool> IsDeprecated(CancellationToken ct = default);

    Task<bool> IsFileSharingEnabled(CancellationToken ct = default);

    Task<bool> IsMeshnetPeerRenamingEnabled(CancellationToken ct = default);

    Task<bool> IsKillRunningZombieAppsEnabled(CancellationToken ct = default);

    Task<bool> IsUsingIpcCommChannel(CancellationToken ct = default);

    /// <summary>
    /// Whether the Meshnet page of the onboarding may switch Meshnet on.
    /// </summary>
    Task<bool> IsMeshnetInOnboarding(CancellationToken ct = default);
}
