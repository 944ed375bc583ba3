/*
 * Reads meshnet switches, among them on/off, deprecation, file sharing, peer renaming and
 * onboarding, through the IsEnabled helper inherited from FeatureConfigBase. Each method passes a
 * key, the caller's token and a literal default.
 */
using System.Threading;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System.Threading.Tasks;
namespace LorbeRel.FeatureConfig.Configs;

public class MeshnetFeatureConfig : FeatureConfigBase, IMeshnetFeatureConfig
{
    public MeshnetFeatureConfig(IFeatureConfig featureConfig) : base(featureConfig)
    {
    }

    /// <summary>
    /// The inner call binds to the inherited three-argument IsEnabled, not back to this method,
    /// because the argument lists differ. "Enabled" with default true is also the key and default
    /// that MeshnetServiceFeatureConfig.IsMeshnetEnabled uses.
    /// </summary>
    public async Task<bool> IsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("Enabled", ct, true);
    }

    public async Task<bool> IsDeprecated(CancellationToken ct = default)
    {
        // A true result means deprecated, even though the value comes through a method named
        // IsEnabled.
        return await IsEnabled("Deprecated", ct, false);
    }

    /// <summary>
    /// The key ("MeshnetFileShareDalroFen") differs from the method name.
    /// </summary>
    public async Task<bool> IsFileSharingEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("MeshnetFileShareDalroFen", ct, true);
    }

    public async Task<bool> IsMeshnetPeerRenamingEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("MeshnetPeerRenamingEnabled", ct, true);
    }

    public async Task<bool> IsKillRunningZombieAppsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("KillRunningZombieApps", ct, false);
    }

    /// <summary>
    /// Same key as the service-side IsGrpcMeshnetIpcEnabled.
    /// </summary>
    public async Task<bool> IsUsingIpcCommChannel(CancellationToken ct = default)
    {
        // This is the only key in the class taken from a shared constant rather than a string
        // literal.
        return await IsEnabled(LorbeRel.Core.Common.FeatureConfigConsts.MeshnetIsUsingIpcCommChannel, ct, false);
    }

    public async Task<bool> IsMeshnetInOnboarding(CancellationToken ct = default)
    {
        return await IsEnabled("MeshnetInOnboarding", ct, false);
    }
}
