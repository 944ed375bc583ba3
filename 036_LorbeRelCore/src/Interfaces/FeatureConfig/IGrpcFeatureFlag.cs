/*
 * Asynchronously reads four feature flags that switch the unidirectional and bidirectional gRPC
 * modes and the Meshnet and threat protection IPC paths.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig
{
    public interface IGrpcFeatureFlag
    {
        Task<bool> GetIsUnidirectionalGrpcEnabled();

        Task<bool> GetIsBidirectionalGrpcEnabled();

        Task<bool> GetIsMeshnetIpcEnabled();

        Task<bool> GetIsThreatProtectionIpcEnabled();
    }
}
