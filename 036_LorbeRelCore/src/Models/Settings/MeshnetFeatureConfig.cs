namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Meshnet feature switches read by the UI, bound from the configuration.
/// </summary>
public class MeshnetFeatureConfig
{
    public bool IsMeshnetPeerRenamingEnabled { get; set; }
    public bool MeshnetSunsetBannerEnabled { get; set; }
}
