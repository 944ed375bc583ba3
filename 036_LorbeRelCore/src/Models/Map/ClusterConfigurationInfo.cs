/*
 * Mutable structs describing the clusters at one zoom level; each ClusterInfo gives a name, item
 * strings, a ClusterTypes value stored as Size, and coordinates.
 */
namespace LorbeRel.Core.Models.Map;

public struct ClusterConfigurationInfo
{
    public int ZoomLevel { get; set; }

    /// <summary>
    /// Null in a default instance until it is assigned.
    /// </summary>
    public ClusterInfo[] Clusters { get; set; }
}

public struct ClusterInfo
{
    public string ClusterName { get; set; }

    public string[] ClusteredItems { get; set; }

    public ClusterTypes Size { get; set; }

    public Geo.Coordinates Coordinates { get; set; }
}
