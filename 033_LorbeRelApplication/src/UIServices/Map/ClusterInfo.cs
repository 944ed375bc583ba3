/*
 * A single cluster entry from the cluster configuration: its name, clustered item names, size type
 * and geographic coordinates.
 */
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Application.UIServices.Map;

public struct ClusterInfo
{
    public string ClusterName { get; set; }

    public string[] ClusteredItems { get; set; }

    public ClusterTypes Size { get; set; }

    public Coordinates Coordinates { get; set; }
}
