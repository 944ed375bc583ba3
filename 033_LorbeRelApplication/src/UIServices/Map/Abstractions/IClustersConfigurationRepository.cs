/*
 * Synchronously supplies the array of cluster configuration entries.
 */
namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IClustersConfigurationRepository
{
    ClusterConfigurationInfo[] GetClustersConfiguration();
}
