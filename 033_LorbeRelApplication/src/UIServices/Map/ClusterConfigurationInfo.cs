/*
 * Cluster definitions that apply at one map zoom level.
 */
namespace LorbeRel.Application.UIServices.Map;

public struct ClusterConfigurationInfo
{
    public int ZoomLevel { get; set; } 
    public ClusterInfo[] Clusters { get; set; }
}
