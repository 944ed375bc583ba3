/*
 * Asynchronously supplies the clusters to show for a given zoom level.
 */
namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IClusterInfoProvider
{
    Task<Cluster[]> GetClustersForZoomLevel(int zoomLevel);
}
