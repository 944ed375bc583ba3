/*
 * Immutable map cluster holding a zoom level, name, location, cluster type and a private array of
 * clustered item strings.
 */
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Core.Models.Map;

public struct Cluster
{
    public int ZoomLevel { get; }

    public string ClusterName { get; }

    /// <summary>
    /// default(Cluster) skips both this initializer and the constructor, so ClusteredItems can
    /// still be null there.
    /// </summary>
    public string[] ClusteredItems { get; } = [];

    public PointDouble Location { get; }

    public ClusterTypes ClusterType { get; }

    public Cluster(int zoomLevel, string clusterName, PointDouble location, ClusterTypes clusterType, IEnumerable<string> clusteredItems)
    {
        ZoomLevel = zoomLevel;
        ClusterName = clusterName;
        Location = location;
        ClusterType = clusterType;
        // ToArray copies the sequence, so later changes to the source do not reach the cluster; a
        // null sequence throws.
        ClusteredItems = clusteredItems.ToArray();
    }
}
