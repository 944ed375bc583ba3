/*
 * Holds a user's Meshnet preferences as plain settable properties, grouped into nested objects for
 * UI, file sharing, multi-user and traffic routing, and tied to a settings key and section prefix
 * through the ConfigDto attribute.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// User-level Meshnet settings of the "Meshnet" section; the nested groups are its colon-separated sub-paths.
/// </summary>
[ConfigDto(Key = "meshnet", Prefix = "Meshnet")]
public class MeshnetUserConfig
{
    public bool Enabled { get; set; }

    /// <summary>
    /// Each group is created when the outer object is, so reading a nested flag meets no null group
    /// unless a caller or binder assigns one.
    /// </summary>
    public UiConfig Ui { get; set; } = new();

    public FileSharingConfig FileSharing { get; set; } = new();

    public MultiUserConfig MultiUser { get; set; } = new();

    public TrafficRoutingConfig TrafficRouting { get; set; } = new();

    public class UiConfig
    {
        public bool LearnMoreExpanded { get; set; }

        public bool SafetyBasicsAccepted { get; set; }
    }

    public class FileSharingConfig
    {
        public bool WindowsContextMenuEnabled { get; set; }

        public bool LocationBannerShown { get; set; }

        /// <summary>
        /// The only string here; it has no initializer, so it stays null until set.
        /// </summary>
        public string DownloadsLocation { get; set; }
    }

    public class MultiUserConfig
    {
        public bool TurnOffEnabled { get; set; }
    }

    public class TrafficRoutingConfig
    {
        public bool DisclaimerShown { get; set; }
    }
}
