namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Meshnet feature switches read through options. Peer renaming is on unless the feature config
/// turns it off; the sunset banner is off unless turned on.
/// </summary>
public class MeshnetFeatureConfig
{
    public bool IsMeshnetPeerRenamingEnabled { get; set; } = true;

    public bool MeshnetSunsetBannerEnabled { get; set; }
}
