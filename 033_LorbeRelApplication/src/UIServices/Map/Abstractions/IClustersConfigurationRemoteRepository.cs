/*
 * Asynchronously supplies cluster configuration entries, the async counterpart of
 * IClustersConfigurationRepository.
 */
namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IClustersConfigurationRemoteRepository
{
    Task<ClusterConfigurationInfo[]> GetClustersConfigurationAsync();
}
