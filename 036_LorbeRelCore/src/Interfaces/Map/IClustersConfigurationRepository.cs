/*
 * Supplies the configuration entries that define map clusters.
 */
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Core.Interfaces.Map
{
    public interface IClustersConfigurationRepository
    {
        ClusterConfigurationInfo[] GetClustersConfiguration();
    }
}
