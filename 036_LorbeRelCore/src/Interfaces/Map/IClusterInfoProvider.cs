/*
 * Returns the map clusters to show at a given zoom level.
 */
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Core.Interfaces.Map
{
    public interface IClusterInfoProvider
    {
        Cluster[] GetClustersForZoomLevel(int zoomLevel);
    }
}
