/*
 * Immutable value for one map cluster at one zoom level: its name, map position, cluster type and
 * the identifiers of the items grouped into it, copied into a new array when the cluster is built.
 */
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Application.UIServices.Map;

public struct Cluster
{
    public int ZoomLevel { get; }

    public string ClusterName { get; }

    public string[] ClusteredItems { get; }

    public PointDouble Location { get; }

    public ClusterTypes ClusterType { get; }

    public Cluster(int zoomLevel, string clusterName, PointDouble location, ClusterTypes clusterType, IEnumerable<string> clusteredItems)
    {
        ClusteredItems = Array.Empty<string>();
        ZoomLevel = zoomLevel;
        ClusterName = clusterName;
        Location = location;
        ClusterType = clusterType;
        ClusteredItems = clusteredItems.ToArray();
    }
}
